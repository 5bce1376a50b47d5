/*
 * Keeps a paged, keyword-filtered list of received mail items over the last seven days, lets the
 * user act on the selected items, and builds employee choice strings for a post office. LoadData
 * starts the first load only until IsLoaded is set; LoadReceiveMailerPreview serves first load,
 * refresh and load-more through shared paging state (_currentPageIndex, _isEndedList) and applies
 * results on the main thread. Every method sets IsBusy to true and then back to false, so a
 * loading popup covers each request.
 */
using API.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class ReceiveMailerViewModel : BaseItemViewModel
    {
        private bool _isNoItemInList;
        private bool _isBusy;
        private string _keyWord;

        #region Properties

        public bool IsLoaded { get; set; }

        public bool IsNoItemInList { get { return _isNoItemInList; } set { this.SetProperty(ref _isNoItemInList, value); } }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // The popup is shown or hidden on every assignment, before the change is raised,
                // so each true must be followed by a false or the popup stays up.
                if (value)
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                else
                    CommonHelper.HideLoadingPopup();
                this.SetProperty(ref _isBusy, value);
            }
        }

        public string KeyWord { get { return _keyWord; } set { this.SetProperty(ref _keyWord, value); } }

        public ObservableCollection<ReceiveMailerItemViewModel> PreviewList { get; set; }

        public string GroupKey { get; set; }
        public string FilterType { get; set; }


        /// <summary>
        /// Starts at -1, meaning no page fetched yet, so the first increment requests page 0.
        /// </summary>
        private int _currentPageIndex { get; set; }

        private int _pageSize { get; set; }

        /// <summary>
        /// Set once a short or empty page arrives; only a refresh clears it, after which load-more
        /// calls return without fetching.
        /// </summary>
        private bool _isEndedList { get; set; }

        #endregion Properties

        #region Contructors

        public ReceiveMailerViewModel()
        {
            this.PreviewList = new ObservableCollection<ReceiveMailerItemViewModel>();
            this.IsLoaded = false;
            this._currentPageIndex = -1;
            this._pageSize = GlobalParameter.PAGE_SIZE;
            this.KeyWord = string.Empty;
            this._isEndedList = false;
        }

        #endregion Contructors

        #region Methods

        /// <summary>
        /// Does nothing after any page has loaded, so callers can invoke it on every appearance;
        /// use a refresh to reload.
        /// </summary>
        public void LoadData()
        {
            if (!this.IsLoaded)
                this.LoadReceiveMailerPreview();
        }

        public async void LoadReceiveMailerPreview(bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                this.PreviewList.Clear();
                this._isEndedList = false;
                this._currentPageIndex = -1;
            }

            // Checked after the refresh reset, so a refresh always fetches even when the list had
            // ended.
            if (this._isEndedList)
                return;

            // Incremented before the request: the first call asks for page 0, the next load-more
            // for page 1.
            this._currentPageIndex += 1;
            this.IsBusy = true;
            this.IsNoItemInList = false;

            //Get Data from API
            //By default, get data within the last seven days
            var endDate = DateTime.Now.Date;
            var startDate = endDate.AddDays(-7);
            string message = null;

            DataResponse<List<ReceiveMTModel>> dataResult = await App.Controller.GetAllReceiveMailerPreviewAsync(startDate, endDate, message, this.KeyWord, this._currentPageIndex, this._pageSize);

            // The list and flags are changed inside this callback, and IsBusy is cleared here too,
            // so the popup hides only after the items are added.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    List<ReceiveMTModel> retData = dataResult.Data;
                    if (retData != null && retData.Count > 0)
                    {
                        // A page shorter than the page size is the last one; with a page size of
                        // 20, a page of 12 items ends the list.
                        if (retData.Count < this._pageSize)
                            this._isEndedList = true;
                        foreach (var item in retData)
                        {
                            var viewModel = new ReceiveMailerItemViewModel
                            {
                                ReceiveMailer = item,
                                IsSelected = 0,
                                IsSelectable = item.IsSelectAble
                            };

                            this.PreviewList.Add(viewModel);
                        }
                        this.IsLoaded = true;
                        // On load-more, IsNoItemInList is left alone so an empty later page never
                        // hides items already shown.
                        if (!isLoadMore)
                            IsNoItemInList = false;
                    }
                    else
                    {
                        if (!isLoadMore)
                            IsNoItemInList = true;
                        this._isEndedList = true;
                    }
                }
                else
                {
                    // On an API error the page index steps back, so the next load-more asks for
                    // the page that failed.
                    if (!isLoadMore)
                        IsNoItemInList = true;
                    this._currentPageIndex -= 1;
                    ErrorNotify(this, dataResult.Message);
                }

                this.IsBusy = false;
            });
        }

        public async Task<string> ReceiveMailerAsync(ReceiveMailerType type, string employeeId = null)
        {
            string message;
            this.IsBusy = true;

            // Only items whose IsSelected flag equals 1 are sent; the flag is an integer, not a
            // bool.
            List<ReceiveMTModel> messageIds = PreviewList.Where(o => o.IsSelected == 1).Select(o => o.ReceiveMailer).ToList();

            // With no selection, no request is made and a fixed prompt is returned instead.
            if (messageIds.Count > 0)
            {
                // Only this branch passes employeeId; the other endpoint ignores it.
                if (type == ReceiveMailerType.RECEIVE_AND_WRITING_DISTRIBUTION_BOOK)
                {
                    DataResponse<string> dataResult = await App.Controller.ReceiveMailerAndDeliveryToProvinceAsync(messageIds, employeeId);
                    // Success returns the response Data and failure its Message, so the caller
                    // always gets one string to show.
                    if (!dataResult.IsError)
                        message = dataResult.Data;
                    else
                        message = dataResult.Message;
                }
                else
                {
                    DataResponse<string> dataResult = await App.Controller.ReceiveMailerOnlyToProvinceAsync(messageIds);
                    if (!dataResult.IsError)
                        message = dataResult.Data;
                    else
                        message = dataResult.Message;
                }
            }
            else
            {
                message = "Vui lòng chọn ít nhất 1 chuyến thư";
            }
            this.IsBusy = false;
            return message;
        }

        public async Task<List<string>> BuildEmployeesList(string postOfficeId)
        {
            this.IsBusy = true;
            List<string> lstEmployees = new List<string>();

            DataResponse<List<EmployeeCBX>> dataResult = await App.Controller.LoadEmployeeAsync(postOfficeId);
            if (!dataResult.IsError)
            {
                foreach (var item in dataResult.Data)
                {
                    // Each entry is the ID, then GlobalParameter.SPLIT_EMPLOYEE_CHARACTER, then
                    // the name, so splitting on that character gets back both parts.
                    lstEmployees.Add(string.Format("{0}{1}{2}", item.EmployeeID, GlobalParameter.SPLIT_EMPLOYEE_CHARACTER, item.EmployeeName));
                }
            }
            // On an API error the loop is skipped and an empty list is returned.
            this.IsBusy = false;

            return lstEmployees;
        }
        #endregion Methods
    }
}
