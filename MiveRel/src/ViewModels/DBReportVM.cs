/*
 * Backs a paged report screen. CreateRptList builds a fixed menu of report kinds, and three
 * loaders fetch master, detail and mailer-detail rows from App.Controller one page at a time. Each
 * LoadData* method calls its *Preview counterpart with isRefresh true. That clears the target
 * collection and resets paging, and later calls with isLoadMore true append the next page. All
 * three loaders share one page index, one end-of-list flag and the IsBusy and IsNoItemInList
 * flags, so refreshing one list also resets paging for the others. Results are applied on the main
 * thread after each await.
 */
using API.Models;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using MiveRel.Portable.Commons;
using MiveRel.Commons;

using Xamarin.Forms;

namespace MiveRel.ViewModels
{
	public class DBReportVM : BaseItemViewModel
    {
        /// <summary>
        /// Filled by CreateRptList and by both the master and detail loaders.
        /// </summary>
        public ObservableCollection<ReportModel> PreviewList { get; set; }
        /// <summary>
        /// Filled only by the mailer-detail loader.
        /// </summary>
        public ObservableCollection<ReportModelDetail> PreviewListDetail { get; set; }
        /// <summary>
        /// Becomes true once any loader receives a non-empty page; a refresh does not set it back
        /// to false.
        /// </summary>
        public bool IsLoaded { get; set; }
        bool _isNoItemInList;
        public bool IsNoItemInList
        {
            get { return _isNoItemInList; }
            set { SetProperty(ref _isNoItemInList, value); }
        }
        bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                // The popup is shown or hidden on every assignment, before SetProperty runs, even
                // when the value does not change.
                if (value)
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                else
                    CommonHelper.HideLoadingPopup();
                SetProperty(ref _isBusy, value);
            }
        }
        string _keyWord;
        public string KeyWord
        {
            get { return _keyWord; }
            set { SetProperty(ref _keyWord, value); }
        }
        /// <summary>
        /// Zero-based index of the last page requested. The value -1 means no page yet, so the
        /// first increment asks for page 0.
        /// </summary>
        int _currentPageIndex { get; set; }
        int _pageSize { get; set; }
        /// <summary>
        /// Set once a page comes back short or empty. It blocks further loads until a refresh
        /// clears it.
        /// </summary>
        private bool _isEndedList { get; set; }
        string _scope;
        public string Scope
        {
            get { return _scope; }
            set { SetProperty(ref _scope, value); }
        }
        string _time;
        public string Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value); }
        }
        string _scopevalue2Name;
        public string ScopeValue2Name
        {
            get { return _scopevalue2Name; }
            set { SetProperty(ref _scopevalue2Name, value); }
        }

        public DBReportVM()
        {
            PreviewList = new ObservableCollection<ReportModel>();
            PreviewListDetail = new ObservableCollection<ReportModelDetail>();
            IsLoaded = false;
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;

            KeyWord = string.Empty;
            _isEndedList = false;
        }
        public void CreateRptList()
        {
            // Assigns a new collection rather than clearing the old one; PreviewList raises no
            // change notification of its own.
            PreviewList = new ObservableCollection<ReportModel>();
            PreviewList.Add(new ReportModel("Báo cáo tổng hợp", "TH", "Total.png"));
            PreviewList.Add(new ReportModel("Sản lượng", "SL", "Qty.png"));
            PreviewList.Add(new ReportModel("Doanh thu", "DT", "money.png"));
            PreviewList.Add(new ReportModel("Báo cáo tồn", "TON", "Rpt.png"));
            PreviewList.Add(new ReportModel("Diễn biến", "DB", "analitic.png"));
        }
        public void LoadData(string reportName, string scope, string time)
        {
            LoadDataPreview(reportName, scope, time, true, false);
        }
        /// <summary>
        /// Callers cannot await this async void method. It returns at its first await, and the rows
        /// arrive later on the main thread.
        /// </summary>
        public async void LoadDataPreview(string reportName, string scope, string time, bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }
            // Returns before IsBusy is set, so an exhausted list shows no loading popup.
            if (_isEndedList)
            {
                return;
            }
            // The index advances before the request. The error branch undoes this so that the page
            // number stays in step.
            _currentPageIndex += 1;
            IsBusy = true;
            IsNoItemInList = false;
            var dataResult = await App.Controller.GetReportModelMasterPreviewAsync(reportName, scope, time, KeyWord, _currentPageIndex, _pageSize);

            // Collection and flag changes are posted to the main thread because bound views
            // observe them.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    if (dataResult.Data != null && dataResult.Data.Count > 0)
                    {
                        // A short page marks the end. For example, with a page size of 20, a reply
                        // of 13 rows appends all 13 and stops further loading.
                        if (dataResult.Data.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }
                        foreach (var item in dataResult.Data)
                        {
                            PreviewList.Add(item);
                        }
                        IsLoaded = true;
                        // On load-more, an empty reply leaves IsNoItemInList false because rows
                        // from earlier pages are still shown.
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
                        // An empty or null reply also ends the list without changing the page
                        // index.
                        _isEndedList = true;
                    }
                }
                else
                {
                    // On error the page index steps back, so the next load-more asks for the
                    // failed page again.
                    if (!isLoadMore)
                    {
                        IsNoItemInList = true;
                    }
                    _currentPageIndex -= 1;
                    ErrorNotify(this, dataResult.Message);
                }
                // Reached on every branch, so the popup is hidden after each completed request.
                IsBusy = false;
            });
        }

        public void LoadDataDetail(string reportName, string scope1, string scopevalue1, string scope2, string time)
        {
            LoadDataDetailPreview(reportName, scope1, scopevalue1, scope2, time, true, false);
        }
        /// <summary>
        /// Follows the same paging flow as LoadDataPreview, but sends two scope levels to the
        /// detail endpoint and appends the rows to PreviewList.
        /// </summary>
        public async void LoadDataDetailPreview(string reportName, string scope1, string scopevalue1, string scope2, string time, bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }
            if (_isEndedList)
            {
                return;
            }
            _currentPageIndex += 1;
            IsBusy = true;
            IsNoItemInList = false;
            var dataResult = await App.Controller.GetReportModelDetailPreviewAsync(reportName, scope1, scopevalue1, scope2, time, KeyWord, _currentPageIndex, _pageSize);

            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    if (dataResult.Data != null && dataResult.Data.Count > 0)
                    {
                        if (dataResult.Data.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }
                        foreach (var item in dataResult.Data)
                        {
                            PreviewList.Add(item);
                        }
                        IsLoaded = true;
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
                        _isEndedList = true;
                    }
                }
                else
                {
                    if (!isLoadMore)
                    {
                        IsNoItemInList = true;
                    }
                    _currentPageIndex -= 1;
                    ErrorNotify(this, dataResult.Message);
                }
                IsBusy = false;
            });
        }

        public void LoadDataDetailMailer(string reportName, string scope1, string scopevalue1, string scope2, string scopevalue2, string time)
        {
            LoadDataDetailMailerPreview(reportName, scope1, scopevalue1, scope2, scopevalue2, time, true, false);
        }
        /// <summary>
        /// Follows the same paging flow, adding a second scope value, but writes only to
        /// PreviewListDetail.
        /// </summary>
        public async void LoadDataDetailMailerPreview(string reportName, string scope1, string scopevalue1, string scope2, string scopevalue2, string time, bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                // Clears only PreviewListDetail while resetting the shared page index and
                // end-of-list flag.
                PreviewListDetail.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }
            if (_isEndedList)
            {
                return;
            }
            _currentPageIndex += 1;
            IsBusy = true;
            IsNoItemInList = false;
            var dataResult = await App.Controller.GetReportModelDetailMailerPreviewAsync(reportName, scope1, scopevalue1, scope2, scopevalue2, time, KeyWord, _currentPageIndex, _pageSize);

            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    if (dataResult.Data != null && dataResult.Data.Count > 0)
                    {
                        if (dataResult.Data.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }
                        foreach (var item in dataResult.Data)
                        {
                            PreviewListDetail.Add(item);
                        }
                        IsLoaded = true;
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
                        _isEndedList = true;
                    }
                }
                else
                {
                    if (!isLoadMore)
                    {
                        IsNoItemInList = true;
                    }
                    _currentPageIndex -= 1;
                    ErrorNotify(this, dataResult.Message);
                }
                IsBusy = false;
            });
        }
    }
}
