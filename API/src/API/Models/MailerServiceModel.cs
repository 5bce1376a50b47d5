/*
 * Defines three shapes of a service attached to a mailer. They are a list row inheriting
 * ListBaseModel, a save record with pricing rule fields, and a delivery-side row with the IsDH and
 * IsSPC flags that ServiceCBX also has.
 */
namespace API.Models
{
    public class MailerServiceModel : ListBaseModel
    {
        public string MailerID { get; set; }
        public string ServiceID { get; set; }
        public decimal SellingPrice { get; set; }
        public decimal InformPrice { get; set; }
        public int CalculateType { get; set; }
    }

    /// <summary>
    /// Holds default, minimum, informed and per-weight prices, a weight threshold, a unit count and
    /// a percent, but applies none of them itself.
    /// </summary>
    public class MailerServiceModelSave
    {
        public string ServiceID { get; set; }
        public string ServiceName { get; set; }
        public decimal PriceDefault { get; set; }
        public decimal SellingPrice { get; set; }
        public int CalculateType { get; set; }
        public string Description { get; set; }
        public decimal MinPrice { get; set; }
        public decimal InformPriceMax { get; set; }
        public decimal NextPricePerWeight { get; set; }
        public decimal WeightOver { get; set; }
        public string MailerTypeID { get; set; }
        public decimal InformPrice { get; set; }
        public decimal NumberUnit { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// ID is an int here, while DeliveryModel uses a long for its ID.
        /// </summary>
        public int ID { get; set; }
        public bool IsCalByMailerType { get; set; }
        public decimal PercentCal { get; set; }
    }

    public class MailerServiceDelivery
    {
        public string MailerID { get; set; }
        public string ServiceID { get; set; }
        public decimal SellingPrice { get; set; }
        public string Description { get; set; }
        public decimal InformPrice { get; set; }
        public bool IsDH { get; set; }
        public bool IsSPC { get; set; }
    }
}
