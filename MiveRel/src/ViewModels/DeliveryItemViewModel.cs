/*
 * Turns one remaining-delivery record from the API into display values. The constructor copies the
 * record's fields into properties, formats the document date as text and picks an icon file name
 * from the status id. Most properties store their value through SetProperty, but FromEmployeeId,
 * IsEditAble and IsAccepted are stored without it. Nothing is read back from the record after
 * construction.
 */
using System;
using System.Linq;
using API.Models;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;

namespace MiveRel.ViewModels
{
    public class DeliveryItemViewModel : BaseItemViewModel
    {
        /// <summary>
        /// Every line reads from data, so a null record throws NullReferenceException at the first
        /// assignment. Values are copied once, so later reassignments on the record do not reach
        /// this object.
        /// </summary>
        public DeliveryItemViewModel(RemainingDeliveryDataContract data)
        {
            DocumentId = data.DocumentID;
            MailerId = data.MailerID;
            Description = data.MailerDescription;
            PhoneNumber = data.DeliveryPhone;
            Address = data.DeliveryAddress;
            CODAmount = data.CODAmount;
            FromEmployeeName = data.FromEmployeeName;
            FromEmployeeId = data.FromEmployeeID;
            IsEditAble = data.IsEditAble;
            IsAccepted = data.IsAccepted;
            CODType = data.CODType;
            Amount = data.Amount;
            TotalReceipt = data.TotalReceipt;
            StatusName = data.StatusName;
            // The custom format pads day and month to two digits. The '/' becomes the current
            // culture's date separator, so the text can differ between device cultures.
            DocumentDate = data.DocumentDate.ToString("dd/MM/yyyy");
            // This is an exact string match against the listed ids. A StatusID of "20" picks
            // Check_Box_64.png, while "2", "020", null or any id not listed picks Send64.png.
            Status = "6,7,9,20,21,22".Split(',').Contains(data.StatusID) ? "Check_Box_64.png" : "Send64.png";
        }

        private string _documentId;

        public string DocumentId
        {
            get { return _documentId; }
            set { SetProperty(ref _documentId, value); }
        }

        private string _mailerId;

        public string MailerId
        {
            get { return _mailerId; }
            set { SetProperty(ref _mailerId, value); }
        }

        private string _address;

        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }

        private string _description;

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        private string _phoneNumber;

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { SetProperty(ref _phoneNumber, value); }
        }

        private string _status;

        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        private string _statusName;

        public string StatusName
        {
            get { return _statusName; }
            set { SetProperty(ref _statusName, value); }
        }

        private string _documentDate;

        public string DocumentDate
        {
            get { return _documentDate; }
            set { SetProperty(ref _documentDate, value); }
        }

        private string _fromEmployeeName;

        public string FromEmployeeName
        {
            get { return _fromEmployeeName; }
            set { SetProperty(ref _fromEmployeeName, value); }
        }

        private decimal _CODAmount;

        public decimal CODAmount
        {
            get { return _CODAmount; }
            set { SetProperty(ref _CODAmount, value); }
        }

        private string _fromEmployeeId;

        public string FromEmployeeId
        {
            get { return _fromEmployeeId; }
            // This is a plain assignment, unlike the other setters here, so setting it goes around
            // SetProperty.
            set { _fromEmployeeId = value; }
        }

        private decimal _totalReceipt;

        public decimal TotalReceipt
        {
            get { return _totalReceipt; }
            set { SetProperty(ref _totalReceipt, value); }
        }

        private decimal _amount;

        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value); }
        }

        private string _codType;

        public string CODType
        {
            get { return _codType; }
            set { SetProperty(ref _codType, value); }
        }

        private string _isEditAble;

        /// <summary>
        /// These auto-properties are filled once by the constructor and, like FromEmployeeId, skip
        /// SetProperty.
        /// </summary>
        public bool IsEditAble { get; set; }
        public bool IsAccepted { get; set; }
    }
}
