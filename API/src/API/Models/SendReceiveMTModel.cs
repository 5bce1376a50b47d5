/*
 * Models mailers as list rows for sending and receiving, both inheriting ListBaseModel. The
 * receive row adds quantity, a table ID, a parent, a level and a received count.
 */
using System;  

namespace API.Models
{
    public class SendMTModel : ListBaseModel
    {
        public string MailerID { get; set; }
        public DateTime AcceptDate { get; set; }
        public string ProvineID { get; set; }
        public string ZoneID { get; set; }
        public string TTKT { get; set; }
        public string MailerDescription { get; set; }
        public decimal Weight { get; set; }
    }

    public class ReceiveMTModel : ListBaseModel
    {
        public string MailerID { get; set; }
        public DateTime AcceptDate { get; set; }
        public string ProvineID { get; set; }
        public string MailerDescription { get; set; }
        public decimal Weight { get; set; }
        public int Quantity { get; set; }
        public string MailerTableID { get; set; }
        public string MTParent { get; set; }
        public int TableLevel { get; set; }
        public int NumOfMailerReceive { get; set; }
        /// <summary>
        /// MTAcceptDate is nullable and stays null when unset, while AcceptDate is a plain DateTime
        /// that defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? MTAcceptDate { get; set; }
    }
}
