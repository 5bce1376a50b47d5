/*
 * Drives a paged list of remaining deliveries. LoadRemaining asks App.Controller for one page at a
 * time, using a date window chosen by FilterType and filtering by GroupKey and KeyWord. It appends
 * the rows to Remainings on the main thread. The paging fields are shared across calls: a refresh
 * resets them, and a short or empty page marks the list as ended, so later calls return at once.
 * IsBusy drives a loading popup. The accept, reject and forward methods wrap single controller
 * calls and turn each result into a message string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms;
using XLabs.Platform.Services.Geolocation;

namespace MiveRel.ViewModels
{
    public class DeliveryPageViewModel : BaseItemViewModel
    {
        #region Variables

        public bool IsLoaded { get; set; }

        private bool _isNoItemInList;
        public bool IsNoItemInList
        {
            get { return _isNoItemInList; }
            set { SetProperty(ref _isNoItemInList, value); }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // The popup is shown or hidden on every assignment, before SetProperty runs, so
                // setting true twice calls ShowLoadingPopup twice.
                if (value)
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                else
                    CommonHelper.HideLoadingPopup();

                SetProperty(ref _isBusy, value);
            }
        }

        private string _keyWord;

        public string KeyWord
        {
            get { return _keyWord; }
            set { SetProperty(ref _keyWord, value); }
        }

        public ObservableCollection<DeliveryItemViewModel> Remainings { get; set; }

        public string GroupKey { get; set; }
        public string FilterType { get; set; }
        /// <summary>
        /// These fields hold paging state between loads: the last page index requested (-1 before
        /// any request, so the first load asks for page 0), the rows per page, and whether the list
        /// has ended.
        /// </summary>
        private int _currentPageIndex { get; set; }
        private int _pageSize { get; set; }
        private bool _isEndedList { get; set; }

        #endregion

        #region Constructor

        public DeliveryPageViewModel()
        {
            Remainings = new ObservableCollection<DeliveryItemViewModel>();

            IsLoaded = false;
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            KeyWord = string.Empty;
            _isEndedList = false;
        }

        #endregion

        #region GPS

        private void SetupGPS()
        {
            // Returns early once a geolocator exists, so the handlers are subscribed only once.
            if (geolocator != null)
                return;

            geolocator = DependencyService.Get<IGeolocator>();
            geolocator.PositionError += geolocator_PositionError;
            geolocator.PositionChanged += geolocator_PositionChanged;
        }

        void geolocator_PositionChanged(object sender, PositionEventArgs e)
        {
        }

        void geolocator_PositionError(object sender, PositionErrorEventArgs e)
        {
        }

        public string PositionStatus
        {
            get;
            set;
        }

        public string PositionLatitude { get; set; }

        public string PositionLongitude { get; set; }

        /// <summary>
        /// Each call replaces cancelSource, so CancelPosition reaches only the latest request. The
        /// continuation runs OnGetPosition through the scheduler captured at construction.
        /// </summary>
        private async Task GetPosition()
        {
            SetupGPS();

            cancelSource = new CancellationTokenSource();

            PositionStatus = PositionLatitude = PositionLongitude = string.Empty;
            IsBusy = true;

            await geolocator.GetPositionAsync(10000, cancelSource.Token, true).ContinueWith(OnGetPosition, scheduler);
        }

        /// <summary>
        /// IsBusy is cleared first, so the popup closes on every outcome. A fault expects its inner
        /// exception to be a GeolocationException. On success, N4 gives four decimals, e.g. a
        /// latitude of 10.762622 becomes "10.7626".
        /// </summary>
        private void OnGetPosition(Task<Position> t)
        {
            IsBusy = false;

            if (t.IsFaulted)
            {
                PositionStatus = ((GeolocationException)t.Exception.InnerException).Error.ToString();
                return;
            }

            if (t.IsCanceled)
            {
                PositionStatus = "Canceled";
                return;
            }

            PositionStatus = t.Result.Timestamp.ToString("G");
            PositionLatitude = t.Result.Latitude.ToString("N4");
            PositionLongitude = t.Result.Longitude.ToString("N4");
        }

        private IGeolocator geolocator;
        /// <summary>
        /// Captured while the field initializer runs. FromCurrentSynchronizationContext throws
        /// InvalidOperationException if the constructing thread has no synchronization context.
        /// </summary>
        private TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
        private CancellationTokenSource cancelSource = null;

        private void CancelPosition()
        {
            if (cancelSource != null)
                cancelSource.Cancel();
        }

        #endregion

        #region Methods

        /// <summary>
        /// isRefresh empties the list and restarts at page 0 even after the list has ended.
        /// isLoadMore only keeps a failed or empty page from setting IsNoItemInList. Because the
        /// method is async void, callers cannot await it.
        /// </summary>
        public async void LoadRemaining(bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh == true)
            {
                Remainings.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }

            if (_isEndedList)
                return;

            // The index advances before the request is made; a failed request gives that page
            // index back.
            _currentPageIndex = _currentPageIndex + 1;

            IsBusy = true;
            IsNoItemInList = false;

            var dateNow = DateTime.Now;
            // fromDate is today at midnight and ends the window. For example, "week" makes toDate
            // seven days earlier, "quarter" three months earlier, and any other FilterType,
            // including null, 30 days earlier.
            var fromDate = dateNow.Date;
            // toDate is the start of the period picked in the toolbar (FILTER_TYPES_VALUE) and is
            // passed as the first date; without one the window covers the last 30 days up to today.
            var toDate = FilterType == "day" ? fromDate : FilterType == "week" ? fromDate.AddDays(-7) : FilterType == "month" ? fromDate.AddMonths(-1) : FilterType == "quarter" ? fromDate.AddMonths(-3) : fromDate.AddDays(-1*30);
            // A null GroupKey is sent as an empty string.
            var strType = GroupKey ?? string.Empty;

            var dataResult = await App.Controller.GetRemainingDeliveryAsync(toDate, fromDate, strType, KeyWord, _currentPageIndex, _pageSize);
            // All list and flag changes for this result happen on the main thread, and IsBusy is
            // cleared there in every branch.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (dataResult.IsError == false)
                {
                    List<RemainingDeliveryDataContract> remainings = dataResult.Data;

                    if (remainings != null && remainings.Count > 0)
                    {
                        // With a page size of 20, a page of 13 rows ends the list. A full page of
                        // 20 allows another request, which ends the list if it comes back empty.
                        if (remainings.Count < _pageSize)
                            _isEndedList = true;

                        foreach (RemainingDeliveryDataContract remaining in remainings)
                        {
                            Remainings.Add(new DeliveryItemViewModel(remaining));
                        }

                        IsLoaded = true;
                        if (isLoadMore == false)
                            IsNoItemInList = false;
                    }
                    else
                    {
                        if (isLoadMore == false)
                            IsNoItemInList = true;

                        _isEndedList = true;
                    }
                }
                else
                {
                    if (isLoadMore == false)
                        IsNoItemInList = true;

                    _currentPageIndex = _currentPageIndex - 1;
                    ErrorNotify(this, dataResult.Message);
                }
                IsBusy = false;


            });

        }

        #region Methods Post

        /// <summary>
        /// On success this returns a fixed success message, otherwise the controller's message.
        /// Remainings is not changed, so the caller must reload to see the effect.
        /// </summary>
        public async Task<string> AcceptMailer(string mailerId)
        {
            var retval = string.Empty;

            var dataResult = await App.Controller.AcceptMailerAsync(mailerId);

            if (dataResult.IsError == false)
                retval = "Thao tác thực hiện thành công!";
            else
                retval = dataResult.Message;

            return retval;
        }

        /// <summary>
        /// Same result handling as AcceptMailer, around RejectMailerAsync.
        /// </summary>
        public async Task<string> RejectMailer(string mailerId)
        {
            var retval = string.Empty;

            var dataResult = await App.Controller.RejectMailerAsync(mailerId);

            if (dataResult.IsError == false)
                retval = "Thao tác thực hiện thành công!";
            else
                retval = dataResult.Message;

            return retval;
        }

        /// <summary>
        /// Same result handling as AcceptMailer, passing employeeId along with the mailer.
        /// </summary>
        public async Task<string> ForwardMailer(string mailerId, string employeeId)
        {
            var retval = string.Empty;

            var dataResult = await App.Controller.ForwardMailerAsync(mailerId, employeeId);

            if (dataResult.IsError == false)
                retval = "Thao tác thực hiện thành công!";
            else
                retval = dataResult.Message;

            return retval;
        }

        #endregion

        #endregion
    }
}
