/*
 * Models cash-on-delivery work in seven shapes. They are a cash receipt that bundles COD mailers
 * with a signature, per-mailer COD rows, a delivery list row, a full delivery record with three
 * attempt slots, COD detail lines, invoice rows and a per-employee tally. Four of the classes
 * inherit ListBaseModel for list display. DeliveryList and DeliveryModel do not, and each declares
 * its own editability flag. No class computes amounts, so every total is stored as supplied.
 */
using System;  
using System.Collections.Generic;  

namespace API.Models
{ 
    public class CashReceiptCODModel : ListBaseModel
    {
        /// <summary>
        /// The base constructor runs first and sets the inherited flags to true. ListMailer is then
        /// created empty so mailers can be added straight away.
        /// </summary>
        public CashReceiptCODModel()
        {
            ListMailer = new List<MailerCODDelivery>();
        }
        public string SignPicture { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public List<MailerCODDelivery> ListMailer { get; set; }
    }
    public class MailerCODDelivery : ListBaseModel
    {
        public string MailerID { get; set; }
        public string DocumentID { get; set; }
        public decimal CODAmount { get; set; }
        public decimal TotalReceipt { get; set; }
        public string DeliveryStatus { get; set; }
        public string StatusName { get; set; }
    }
    public class DeliveryList
    {
        public int No { get; set; }
        public string MailerID { get; set; }
        public string DeliveryPhone { get; set; }
        public string MailerDescription { get; set; }
        public string DeliveryAddress { get; set; }
        public string DocumentID { get; set; }
        public string StatusID { get; set; }
        public string StatusName { get; set; }
        public DateTime DocumentDate { get; set; }
        public string FromEmployeeID { get; set; }
        public string FromEmployeeName { get; set; }
        public decimal CODAmount { get; set; }
        public decimal Amount { get; set; }
        public decimal TotalReceipt { get; set; }
        public string CODType { get; set; }
        /// <summary>
        /// DeliveryList does not derive from ListBaseModel, so this IsEditAble defaults to false,
        /// the opposite of the inherited flag's default.
        /// </summary>
        public bool IsEditAble { get; set; }
        public bool IsAccepted { get; set; }
    }
    public class DeliveryModel
    {
        public string MailerID { get; set; }
        public string DocumentID { get; set; }
        public int No { get; set; }
        /// <summary>
        /// DeliveryDate is a non-nullable DateTime, so an unset value is DateTime.MinValue. The
        /// numbered attempt dates below are nullable and stay null when left unset.
        /// </summary>
        public DateTime DeliveryDate { get; set; }
        public string DeliveryType { get; set; }
        public bool IsFirst { get; set; }
        /// <summary>
        /// Each attempt is kept as a date, a time and notes in separate fields, so its date and
        /// time are two DateTime? values rather than one combined timestamp.
        /// </summary>
        public DateTime? DeliveryDate1 { get; set; }
        public DateTime? DeliveryTime1 { get; set; }
        public string DeliveryNotes1 { get; set; }
        public bool IsDeliverySecondTimes { get; set; }
        public DateTime? DeliveryDate2 { get; set; }
        public DateTime? DeliveryTime2 { get; set; }
        public string DeliveryNotes2 { get; set; }
        public bool IsThird { get; set; }
        public DateTime? DeliveryDate3 { get; set; }
        public DateTime? DeliveryTime3 { get; set; }
        public string DeliveryNotes3 { get; set; }
        public string DeliveryTo { get; set; }
        public string ReasonNoteID { get; set; }
        public string Status { get; set; }
        public string DeliveryNotes { get; set; }
        public string Picture { get; set; }
        public string SignPicture { get; set; }
        public string ReceiveProvinceID { get; set; }
        public string ReceiveProvinceName { get; set; }
        public string ReceiveDistrictID { get; set; }
        public string ReceiveDistrictName { get; set; }
        public string ReceiveWardID { get; set; }
        public string ReceiveWardName { get; set; }
        public string DetailAddress { get; set; }
        public string FromEmployeeID { get; set; }
        public string FromEmployeeName { get; set; }
        public decimal CODAmount { get; set; }
        public decimal Amount { get; set; }
        public decimal TotalReceipt { get; set; }
        public string CODType { get; set; }
        public bool IsEditable { get; set; }
        public long ID { get; set; }
        /// <summary>
        /// MailerService and MailerCODDetail are not initialized, so both are null unless the
        /// producer assigns them, and iterating them while unassigned throws.
        /// </summary>
        public List<MailerServiceDelivery> MailerService { get; set; }
        public List<MailerCODDetailModel> MailerCODDetail { get; set; }
    }
    public class MailerCODDetailModel : ListBaseModel
    {
        public string MailerID { get; set; }
        public string InvoiceID { get; set; }
        public string ProductTypeID { get; set; }
        public string ProductCode { get; set; }
        public decimal DeclareValue { get; set; }
        /// <summary>
        /// DeclareValueAdjust is a separate stored figure beside DeclareValue, and neither
        /// CODPercent nor CODFee is derived from them in this class.
        /// </summary>
        public decimal DeclareValueAdjust { get; set; }
        public int Quantity { get; set; }
        public decimal CODPercent { get; set; }
        public decimal CODFee { get; set; }
        public string CODPolicyID { get; set; }
        public string Contents { get; set; }
        public bool IsCustomerSelected { get; set; }
    }
    public class MailerCODModel : ListBaseModel
	{
            public string MailerID { get; set; }
            public string InvoiceID { get; set; }
            public decimal AmountInvoice { get; set; }
            public decimal AmountInvoiceAdjust { get; set; }
    }

    /// <summary>
    /// Holds two count and amount pairs for one employee, one plain and one for selected items.
    /// Nothing here keeps the selected figures at or below the plain ones.
    /// </summary>
    public class MailerCODRemainingCount
    {
        public string EmployeeID { get; set; }
        public int Count { get; set; }
        public decimal CODAmount { get; set; }
        public int CountSelected { get; set; }
        public decimal CODAmountSelected { get; set; }
    }
}
