/*
 * Carries a mailer entered in a short form. It holds post office, service and mailer types,
 * customer and receiver details, receive address IDs, dimensions and weights, price, fuel fee and
 * VAT figures, and the related COD detail and service lines. It is a smaller shape than Mailer and
 * stores every amount as given.
 */
using System;  
using System.Collections.Generic;  

namespace API.Models
{
    public class QuickInputModel
	{
		public QuickInputModel()
		{
            // Both lists start empty so lines can be appended at once. Their elements inherit
            // ListBaseModel, so each new line starts editable, selectable and deletable.
            MailerCODDetail = new List<MailerCODDetailModel>();
            MailerService = new List<MailerServiceModel>();
        }
        public string PostOfficeAcceptID { get; set; }
        public string ServiceTypeID { get; set; }
        public string MailerTypeID { get; set; }
        /// <summary>
        /// Mailer has no properties named CustomerID or POReceiveID, so copying properties by name
        /// into a Mailer leaves these two unmatched.
        /// </summary>
        public string CustomerID { get; set; }
        public string POReceiveID { get; set; }
        public string SenderProvinceID { get; set; }
        public string ReceiveProvinceID { get; set; }
        public string ReceiveDistrictID { get; set; }
        public string ReceiveWardID { get; set; }
        public string DetailAddress { get; set; }
        public decimal Long { get; set; }
        public decimal Large { get; set; }
        public decimal Height { get; set; }
        public decimal RealWeight { get; set; }
        public decimal CalWeight { get; set; }
        public decimal Weight { get; set; }
        public decimal Price { get; set; }
        public decimal PriceService { get; set; }
        public decimal FuelFeePercent { get; set; }
        public decimal FuelFeeAmount { get; set; }
        public decimal BefVATAmount { get; set; }
        public decimal VATPercent { get; set; }
        public decimal VATAmount { get; set; }
        public decimal Amount { get; set; }
        public string PriceMatrixID { get; set; }
        public string MailerID { get; set; }
        public string MailerDescription { get; set; }
        public DateTime AcceptDate { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// IsEditable defaults to false when it is not set.
        /// </summary>
        public bool IsEditable { get; set; }
        public string CODType { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverPhone { get; set; }
        public string CashPaymentID { get; set; }
        public decimal CashPaymentAmt { get; set; }

        public List<MailerCODDetailModel> MailerCODDetail { get; set; }
        public List<MailerServiceModel> MailerService { get; set; }
    }

}
