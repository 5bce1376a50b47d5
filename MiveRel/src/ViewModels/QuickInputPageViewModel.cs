/*
 * View model for a quick-input page that pairs one input item with a paged preview list of
 * mailers, filtered by date range, customer and keyword. LoadData loads the input item and then
 * the first page. AddQuickInput adds a mailer through the input item and, when one is returned,
 * reloads the list from the start. The paging fields persist between LoadQuickInputPreview calls,
 * and IsBusy drives a loading popup. DeliveryMailerAsync sends the selected preview entries and
 * returns a message string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using MiveRel.Commons;
using System.Threading.Tasks;
using MiveRel.Portable.Commons;
using MiveRel.Portable;
using API.Models;

namespace MiveRel.ViewModels
{
    public class QuickInputPageViewModel : BaseItemViewModel
    {
        #region Members
        QuickInputItemViewModel _input;
        bool _isNoItemInList;
        bool _isBusy;
        string _keyWord;
        #endregion

        #region Properties
        public bool IsLoaded { get; set; }
        
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string CustomerId { get; set; }
        public QuickInputItemViewModel Input
        {
            get { return _input; }
            set { SetProperty(ref _input, value); }
        }
        public bool IsNoItemInList
        {
            get
            {
                return _isNoItemInList;
            }
            set
            {
                SetProperty(ref _isNoItemInList, value);
            }
        }
        /// <summary>
        /// Every set shows or hides the loading popup, even when the value is unchanged, and this
        /// happens before the change notification is raised.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (value)
                {
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                }
                else
                {
                    CommonHelper.HideLoadingPopup();
                }
                SetProperty(ref _isBusy, value);
            }
        }
        public string KeyWord
        {
            get { return _keyWord; }
            set
            {
                SetProperty(ref _keyWord, value);
            }
        }
        public ObservableCollection<CurrentMailItemViewModel> PreviewList
        {
            get;
            set;
        }
        public TabbedPage Page { get; set; }
        public string GroupKey { get; set; }
        public string FilterType { get; set; }

        private int _currentPageIndex { get; set; }
        private int _pageSize { get; set; }
        private bool _isEndedList { get; set; }
        #endregion

        public QuickInputPageViewModel()
        {
            PreviewList = new ObservableCollection<CurrentMailItemViewModel>();
            Input = new QuickInputItemViewModel();
            IsLoaded = false;
            // Starts at -1 so that the first increment in LoadQuickInputPreview requests page 0.
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            KeyWord = string.Empty;
            _isEndedList = false;
            ToDate = DateTime.Now;
            // The default window is the seven days before construction time.
            FromDate = ToDate.AddDays(-7);
            CustomerId = null;

            // Errors raised by the input item are routed through this view model's ErrorNotify.
            Input.ProcessDataError += Input_ProcessDataError;
        }

        private void Input_ProcessDataError(object sender, string error)
        {
            ErrorNotify(sender, error);
        }

        public void Scan()
        {
            Input.Scan();
        }

        public void GenerateMailerNo()
        {
            Input.GenerateMailerNo();
        }
        public void LoadData()
        {
            Input.LoadData();
            LoadQuickInputPreview();
        }
        /// <summary>
        /// Declared async void, so callers cannot await it. Nothing happens unless
        /// CheckIsCODService returns true and the input item is not busy.
        /// </summary>
        public async void AddQuickInput(Page currentPage)
        {
            if (Input.CheckIsCODService())
            {
                if (!Input.IsBusy)
                {
                    QuickInputModel mailer = await Input.AddQuickInput(currentPage);

                    if (mailer != null)
                    {
                        LoadQuickInputPreview(true);
                    }
                }
            }
        }

        /// <summary>
        /// isRefresh clears the list and resets paging before the fetch. isLoadMore leaves
        /// IsNoItemInList untouched when the result is empty or an error, so an existing list is
        /// not reported as empty. Once _isEndedList is set, calls do nothing until a refresh.
        /// </summary>
        public async void LoadQuickInputPreview(bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }

            if (!_isEndedList)
            {
                // The index advances before the fetch. On an error it is decremented again, so the
                // next call retries the same page.
                _currentPageIndex++;
                this.IsBusy = true;
                this.IsNoItemInList = false;

                var dataResult = await App.Controller.GetAllQuickInputViewAsync(FromDate, ToDate, CustomerId, KeyWord, _currentPageIndex, _pageSize);

                // The results are applied on the main thread because PreviewList and the bound
                // flags are changed there.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!dataResult.IsError)
                    {
                        List<MailerCurrentModel> mailers = dataResult.Data;
                        if (mailers != null && mailers.Count > 0)
                        {
                            // A short page marks the end. For example, with a page size of 20 and
                            // 13 mailers returned, no further page is requested.
                            if (mailers.Count < this._pageSize)
                            {
                                this._isEndedList = true;
                            }

                            foreach (MailerCurrentModel mailer in mailers)
                            {
                                this.PreviewList.Add(new CurrentMailItemViewModel
                                {
                                    CurrentMailer = mailer
                                });
                            }
                            IsLoaded = true;
                            if (!isLoadMore)
                            {
                                this.IsNoItemInList = false;
                            }
                        }
                        else
                        {
                            if (!isLoadMore)
                            {
                                this.IsNoItemInList = true;
                            }
                            this._isEndedList = true;
                        }
                    }
                    else
                    {
                        if (!isLoadMore)
                        {
                            this.IsNoItemInList = true;
                        }
                        // Undoes the earlier increment so the failed page is requested again on
                        // the next load.
                        _currentPageIndex--;
                        ErrorNotify(this, dataResult.Message);

                    }
                    this.IsBusy = false;
                });
            }
        }

        public async Task<string> DeliveryMailerAsync(string employeeId = null)
        {
            string result = string.Empty;
            this.IsBusy = true;
            try
            {

                // Only entries whose IsSelected equals 1 are sent.
                List<MailerCurrentModel> mails = this.PreviewList.Where(o => o.IsSelected == 1).Select(o => o.CurrentMailer).ToList();

                if (mails.Count > 0)
                {
                    var dataResult = await App.Controller.DeliveryMailerToProvinceAsync(mails, employeeId);

                    if (!dataResult.IsError)
                    {
                        result = dataResult.Data;
                    }
                    else
                    {
                        result = dataResult.Message;
                    }
                }
                else
                {
                    result = "Vui lòng chọn ít nhất 1 chuyến thư";
                }
            }
            finally
            {
                this.IsBusy = false;
            }
            // Returns either the server's data, the server's error message, or the no-selection
            // message, all as a plain string.
            return result;
        }
    }
}
