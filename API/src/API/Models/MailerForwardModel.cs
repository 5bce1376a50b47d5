/*
 * Models a mailer's delivery detail and a forwarding record. The forwarding record inherits
 * ListBaseModel for list display and carries a post office, location IDs, status, document, price
 * and forward date.
 */
using System;  

namespace API.Models
{ 
    /// <summary>
    /// The DeliveryDate2 property below is non-nullable, unlike DeliveryModel's attempt dates. When
    /// IsDeliverySecondTimes is false it still holds a value, which is DateTime.MinValue unless
    /// set, so check the flag before reading the date.
    /// </summary>
    public class MailerDeliveryDetailInfoModel
    {
       public string MailerID { get; set; }
       public string DocumentID { get; set; }
       public string PostOfficeID { get; set; }
       public int No { get; set; }
       public DateTime DeliveryDate { get; set; }
       public bool IsDeliverySecondTimes { get; set; }
       public DateTime DeliveryDate2 { get; set; }
       public string DeliveryTo { get; set; }
       public string ReasonNoteID { get; set; }
       public string Status { get; set; }
       public string DeliveryNotes { get; set; }
       public string Picture { get; set; }
       public string SignPicture { get; set; }
       public string Remedies { get; set; }
    }
	public class MailerForwardModel : ListBaseModel
	{
		public  string MailerID { get; set; }
		public  string PostOfficeID { get; set; }
		public  string ProvinceID { get; set; }
		public  string DistrictID { get; set; }
		public  string WardID { get; set; }
		public  string DetailAddress { get; set; }
		public  string MailerStatus { get; set; }
        public  string MailerStatusName { get; set; }
        public  string UserGroupID { get; set; }
        public  string DocumentID { get; set; }
        public  decimal Price { get; set; }
        public  DateTime DateForward { get; set; }
        public string PriceMatrixID { get; set; }
    }

}
