namespace API.Models
{
    /// <summary>
    /// A parcel followed from one device (tracking list, add and delete).
    /// </summary>
    public class TrackingM
    {
        public string MailerID { get; set; }
        public string DeviceID { get; set; }
        public string Title { get; set; }
        public string ProviderID { get; set; }
    }
}
