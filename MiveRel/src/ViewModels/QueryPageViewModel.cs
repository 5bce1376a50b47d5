/*
 * Looks up a mailer by the keyword the user typed and exposes its details and tracking history for
 * binding. Search guards against overlapping runs with IsBusy and fetches through App.Controller.
 * It copies each field of the result into its own notifying property and refills Histories.
 * IsNoResult's setter keeps IsHasResult opposite to it, and after a search IsShowBackground
 * follows IsNoResult. An empty keyword leaves every field as it was.
 */
using API.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MiveRel.Commons;
using MiveRel.Portable.Commons;

namespace MiveRel.ViewModels
{
    public class QueryPageViewModel : BaseItemViewModel
    {
        /// <summary>
        /// A plain property without change notification. It only stops a second Search from
        /// starting while one is awaiting.
        /// </summary>
        public bool IsBusy { get; set; }

        private bool _isNoResult;
        public bool IsNoResult
        {
            get { return _isNoResult; }
            // Setting this also sets IsHasResult to the opposite value. Setting IsHasResult
            // directly does not update this one, so the two can disagree until IsNoResult is
            // assigned again.
            set
            {
                SetProperty(ref _isNoResult, value);
                IsHasResult = !IsNoResult;
            }
        }

        private bool _isHasResult;
        public bool IsHasResult
        {
            get { return _isHasResult; }
            set { SetProperty(ref _isHasResult, value); }
        }

        private bool _isShowBackground;
        public bool IsShowBackground
        {
            get { return _isShowBackground; }
            set { SetProperty(ref _isShowBackground, value); }
        }

        private string _keyWord;
        public string KeyWord
        {
            get { return _keyWord; }
            set { SetProperty(ref _keyWord, value); }
        }

        private string _mailerId;
        public string MailerId
        {
            get { return _mailerId; }
            set { SetProperty(ref _mailerId, value); }
        }

        private string _senderName;
        public string SenderName
        {
            get { return _senderName; }
            set { SetProperty(ref _senderName, value); }
        }

        private string _postOfficeAcceptId;
        public string PostOfficeAcceptId
        {
            get { return _postOfficeAcceptId; }
            set { SetProperty(ref _postOfficeAcceptId, value); }
        }

        private string _serviceTypeName;
        public string ServiceTypeName
        {
            get { return _serviceTypeName; }
            set { SetProperty(ref _serviceTypeName, value); }
        }

        private string _extratService;
        public string ExtratService
        {
            get { return _extratService; }
            set { SetProperty(ref _extratService, value); }
        }

        private decimal _weight;
        public decimal Weight
        {
            get { return _weight; }
            set { SetProperty(ref _weight, value); }
        }

        private string _mailerDescription;
        public string MailerDescription
        {
            get { return _mailerDescription; }
            set { SetProperty(ref _mailerDescription, value); }
        }

        private string _currentStatusId;
        public string CurrentStatusId
        {
            get { return _currentStatusId; }
            set { SetProperty(ref _currentStatusId, value); }
        }

        private string _deliveryTo;
        public string DeliveryTo
        {
            get { return _deliveryTo; }
            set { SetProperty(ref _deliveryTo, value); }
        }

        private string _deliveryStatus;
        public string DeliveryStatus
        {
            get { return _deliveryStatus; }
            set { SetProperty(ref _deliveryStatus, value); }
        }

        private string _deliveryDate;
        public string DeliveryDate
        {
            get { return _deliveryDate; }
            set { SetProperty(ref _deliveryDate, value); }
        }

        private string _postOfficeDelivery;
        public string PostOfficeDelivery
        {
            get { return _postOfficeDelivery; }
            set { SetProperty(ref _postOfficeDelivery, value); }
        }

        private string _currentPostOfficeId;
        public string CurrentPostOfficeId
        {
            get { return _currentPostOfficeId; }
            set { SetProperty(ref _currentPostOfficeId, value); }
        }

        private decimal _amount;
        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value); }
        }

        private string _userId;
        public string UserId
        {
            get { return _userId; }
            set { SetProperty(ref _userId, value); }
        }
        public ObservableCollection<TrackingModelDetail> Histories { get; set; }

        public QueryPageViewModel()
        {
            // Order matters here. IsNoResult = false drives IsHasResult to true through the
            // setter, and the next line resets it. A fresh page therefore starts with both flags
            // false and the background shown.
            IsNoResult = false;
            IsHasResult = false;
            IsShowBackground = true;
            Histories = new ObservableCollection<TrackingModelDetail>();
        }

        /// <summary>
        /// Returns at once if a search is already running; otherwise it runs at most one lookup per
        /// call.
        /// </summary>
        public async Task Search()
        {
            if (IsBusy) return;
            IsBusy = true;
            // With a null or empty keyword nothing is fetched, no popup appears and the flags keep
            // their previous values.
            if (!string.IsNullOrEmpty(KeyWord))
            {
                CommonHelper.ShowLoadingPopup("Đang tải...");
                var data = await App.Controller.TrackingMailerAsync(KeyWord);
                // A result counts only when the call reports no error and carries data. Anything
                // else falls to the no-result branch and leaves the previous field values in
                // place.
                if (!data.IsError && data.Data != null)
                {
                    var receipt = data.Data;
                    MailerId = receipt.MailerID;
                    SenderName = receipt.SenderName;
                    PostOfficeAcceptId = receipt.PostOfficeAcceptID;
                    ServiceTypeName = receipt.ServiceTypeName;
                    ExtratService = receipt.ExtraService;
                    Weight = receipt.Weight;
                    MailerDescription = receipt.MailerDescription;
                    CurrentStatusId = receipt.CurrentStatusID;
                    CurrentPostOfficeId = receipt.CurrentPostOfficeID;
                    Amount = receipt.Amount;
                    DeliveryTo = receipt.DeliveryTo;
                    DeliveryStatus = receipt.DeliveryStatus;
                    // A missing delivery date becomes an empty string; otherwise the day, month,
                    // year and 24-hour time are shown.
                    DeliveryDate = !receipt.DeliveryDate.HasValue ? string.Empty : receipt.DeliveryDate.Value.ToString("dd/MM/yyyy HH:mm:ss");
                    PostOfficeDelivery = receipt.PostOfficeDelivery;
                    // UserId is filled from the receipt's UserGroupID.
                    UserId = receipt.UserGroupID;
                    // Cleared before refilling, so a new search replaces the previous history
                    // instead of adding to it.
                    Histories.Clear();
                    foreach (var history in receipt.HistoryDetail)
                    {
                        Histories.Add(history);
                    }
                    IsHasResult = true;
                }
                else
                {
                    IsHasResult = false;
                }
                // Goes through IsNoResult's setter, which writes the same value back into
                // IsHasResult. The background is then shown only when nothing was found.
                IsNoResult = !IsHasResult;
                IsShowBackground = IsNoResult;
                CommonHelper.HideLoadingPopup();
            }
            // Released after the popup is hidden, which allows the next Search to run.
            IsBusy = false;
        }
    }
}
