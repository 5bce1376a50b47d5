/*
 * Describes one mailer by acceptance date, sender, quantity and weight. It carries its own list
 * text fields instead of inheriting ListBaseModel: it adds LText1Color, lacks RText3 and
 * RText2Color, and has no edit, select or delete flags.
 */
using System;

namespace API.Models
{
    public class MailerCurrentModel
    {
        public string MailerID { get; set; }
        public DateTime AcceptDate{ get; set; }
        public string ProvineID { get; set; }
        public string SenderID { get; set; }
        public string MailerDescription { get; set; }
        public int Quantity { get; set; }
        public decimal Weight { get; set; }
        public string LText1 { get; set; }
        public string LText1Color { get; set; }
        public string LText2 { get; set; }
        public string LText3 { get; set; }
        public string RText1 { get; set; }
        public string RText2 { get; set; }
        public string RText1Color { get; set; }
        public bool IsAllowCreateSP { get; set; }
    }
}
