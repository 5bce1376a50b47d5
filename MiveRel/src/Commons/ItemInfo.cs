namespace MiveRel.Commons
{
    /// <summary>
    /// The HomePage section a tile belongs to.
    /// </summary>
    public enum DashboardSection
    {
        SUMMARY,
        MAILERINPUT,
        QUANTITY,
        DELIVERY
    }

    /// <summary>
    /// A HomePage tile, handed to QuickInputPage or DeliveryPage when tapped.
    /// </summary>
    public class ItemInfo : API.Models.DBItemInfo
    {
        public DashboardSection DashboardSecction { get; set; }
    }
}
