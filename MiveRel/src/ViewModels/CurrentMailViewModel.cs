using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using MiveRel.Portable.Commons;
using MiveRel.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public  class CurrentMailViewModel : BaseItemViewModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is loaded.
        /// </summary>
        /// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
        public bool IsLoaded { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is no item in list.
        /// </summary>
        /// <value><c>true</c> if this instance is no item in list; otherwise, <c>false</c>.</value>
        private bool _isNoItemInList;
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
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                // Setting this shows or hides the loading popup even when the value does not
                // change.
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
        /// <summary>
        /// Gets or sets the key word.
        /// </summary>
        /// <value>The key word.</value>
        private string _keyWord;
        public string KeyWord
        {
            get
            {
                return _keyWord;
            }
            set
            {
                SetProperty(ref _keyWord, value);
            }
        }
        /// <summary>
        /// Gets or sets the preview list.
        /// </summary>
        /// <value>The preview list.</value>
        public ObservableCollection<CurrentMailItemViewModel> PreviewList { get; set; }
        /// <summary>
        /// Gets or sets the group key.
        /// </summary>
        /// <value>The group key.</value>
        public string GroupKey { get; set; }
        /// <summary>
        /// Gets or sets the type of the filter.
        /// </summary>
        /// <value>The type of the filter.</value>
        public string FilterType { get; set; }

        /// <summary>
        /// Gets or sets the index of the current page.
        /// </summary>
        /// <value>The index of the current page.</value>
        private int _currentPageIndex { get; set; }
        private int _pageSize { get; set; }
        private bool _isEndedList { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MiveRel.ViewModels.CurrentMailViewModel"/> class.
        /// </summary>
        public CurrentMailViewModel()
        {
            PreviewList = new ObservableCollection<CurrentMailItemViewModel>();
            IsLoaded = false;
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            KeyWord = string.Empty;
            _isEndedList = false;
        }
        /// <summary>
        /// Loads the data.
        /// </summary>
        public void LoadData()
        {
            if (!IsLoaded)
                LoadReceiveMailerPreview();
        }
        /// <summary>
        /// Loads the receive mailer preview.
        /// </summary>
        public async void LoadReceiveMailerPreview(bool isRefresh = false, bool isLoadMore = false)
        {
            // A refresh must reset the end flag and page index before the end check below,
            // otherwise a list that had reached its last page could never be reloaded.
            if (isRefresh)
            {
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }
            // Once a short or empty page has been seen, further load-more calls do nothing until a
            // refresh clears the flag.
            if (_isEndedList)
            {
                return;
            }
            // Page index starts at -1 so the first call (and the first after a refresh) requests
            // page 0; each call advances one page, and a failed page steps back so it is asked
            // for again.
            _currentPageIndex = _currentPageIndex + 1;

            IsBusy = true;
            IsNoItemInList = false;
            var currentDate = DateTime.Now;
            var _dateTo = currentDate.Date;
            // The window is the last seven whole days up to midnight today, e.g. run at 15:00 on
            // the 10th it spans the 3rd 00:00 to the 10th 00:00.
            var _dateFrom = _dateTo.AddDays(-7);
            string employeeId = null;

           var dataResult = await App.Controller.GetAllCurrentMailerPreviewAsync(_dateFrom, _dateTo, employeeId, KeyWord, _currentPageIndex, _pageSize);
            // List and flag updates run on the UI thread because the collection is bound to the
            // view.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    var responseData = dataResult.Data;
                    if (responseData != null && responseData.Count > 0)
                    {
                        // A page shorter than the page size is taken as the last one, so with a
                        // page size of 20 a reply of 13 items ends paging; a reply of exactly 20
                        // still allows one more request.
                        if (responseData.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }
                        CurrentMailItemViewModel itemModel;
                        foreach (var item in responseData)
                        {
                            itemModel = new CurrentMailItemViewModel
                            {
                                CurrentMailer = item,
                                IsSelected = 0             
                            };
                            PreviewList.Add(itemModel);
                        }
                        IsLoaded = true;
                        // During load-more the empty-list flag is left alone, so an empty later
                        // page does not hide items already shown.
                        if (!isLoadMore)
                        {
                            IsNoItemInList = false;
                        }
                    }
                    else
                    {
                        if (!isLoadMore)
                        {
                            IsNoItemInList = true;
                        }
                        // An empty page also ends paging, which covers a total that is an exact
                        // multiple of the page size.
                        _isEndedList = true;
                    }
                }
                else
                {
                    if (!isLoadMore)
                    {
                        IsNoItemInList = true;
                    }
                    _currentPageIndex = _currentPageIndex - 1;
                    ErrorNotify(this, dataResult.Message);
                }
                // Busy is cleared on every path inside the callback, which also hides the loading
                // popup.
                IsBusy = false;
            });

        }
        /// <summary>
        /// Deliveries the mailer.
        /// </summary>
        /// <returns>The mailer async.</returns>
        public async Task<string> DeliveryMailerAsync(string employeeId = null)
        {
            IsBusy = true;
            string message = string.Empty;
            // Only items whose selection value is exactly 1 are sent; items keep 0 when loaded.
            var mailerSelected = PreviewList.Where(o => o.IsSelected == 1).Select(o=>o.CurrentMailer).ToList();
            if (mailerSelected.Count > 0)
            {
                var dataResult = await App.Controller.DeliveryMailerToProvinceAsync(mailerSelected, employeeId);
                if (!dataResult.IsError)
                {
                    message = dataResult.Data;
                }
                else
                {
                    message = dataResult.Message;
                }
            }
            else
            {
                // No server call is made when nothing is selected; this message is returned to the
                // caller instead.
                message = "Vui lòng chọn ít nhất 1 chuyến thư";
            }
            IsBusy = false;
            return message;
        }
        /// <summary>
        /// Buildds the employees list.
        /// </summary>
        /// <returns>The employees list.</returns>
        /// <param name="postOfficeId">Post office identifier.</param>
        public async Task<List<string>> BuildEmployeesList(string postOfficeId)
        {
            IsBusy = true;
            List<string> listNames = new List<string>();
            var dataResult = await App.Controller.LoadEmployeeAsync(postOfficeId);
            if (!dataResult.IsError)
            {
                // Each entry is formatted as "id:name"; on an error the list is returned empty
                // without notifying.
                foreach (var item in dataResult.Data)
                {
                    listNames.Add(string.Format("{0}:{1}", item.EmployeeID, item.EmployeeName));
                }
            }
            // Busy is reset here only if the awaited call returns; an exception would leave the
            // popup shown.
            IsBusy = false;
            return listNames;
        }
    }
}
