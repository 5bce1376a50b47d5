/*
 * Models advance payments through four shapes: a list row with a total and a return flag, a row
 * naming a document for approval, a request to add an advance, and a detail view with the cash
 * paid, the remaining amount and line items.
 */
using System;  
using System.Collections.Generic;  

namespace API.Models
{ 
    public class AdvancePaymentModel : ListBaseModel
    {
        public string DocumentID { get; set; }
        public DateTime DocumentDate { get; set; }
        public decimal TotalAmt { get; set; }
        public Boolean IsReturnDocument { get; set; }
    }

    public class ApproveSGAdvancePaymentModel : ListBaseModel
    {
        public string DocumentID { get; set; }
    }

    public class AddSGAdvancePaymentModel
    {
        public string PRTypeID { get; set; }
        public decimal TotalAmt { get; set; }
        public DateTime TimeToReturn { get; set; }
        public string Description { get; set; }
    }

    public class AdvancePaymentModelDetail
    {
        public AdvancePaymentModelDetail()
        {
            // listDetail starts empty, so a detail with no lines carries an empty list instead of
            // null.
            listDetail = new List<ListBaseModel>();
        }
        public string DocumentID { get; set; }
        public DateTime DocumentDate { get; set; }
        public decimal TotalAmt { get; set; }
        public decimal CashPaymentAmt { get; set; }
        /// <summary>
        /// RemainingAmt is stored as given and is not derived from TotalAmt and CashPaymentAmt
        /// here.
        /// </summary>
        public decimal RemainingAmt { get; set; }
        public Boolean IsReturnDocument { get; set; }
        public List<ListBaseModel> listDetail { get; set; }
    }
}
