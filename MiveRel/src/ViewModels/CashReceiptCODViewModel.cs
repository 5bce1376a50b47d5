/*
 * Lists COD mailers from the last seven days one page at a time as selectable items, and
 * separately fetches a 30-day summary of count and COD amount. LoadData clears the list, starts a
 * refreshed first page and starts the summary request. Both loaders are async void, so they run
 * side by side and LoadData returns before either finishes. Paging follows the same scheme as the
 * other list view models: _currentPageIndex and _isEndedList are shared between calls, isRefresh
 * resets them, and GetSelectedItems reads back the mailers the user has marked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using API.Models;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class CashReceiptCODViewModel : BaseItemViewModel
    {
        public bool IsLoaded { get; set; }

        public string PostOfficeId { set; get; }

        bool _isNoItemInList;
        public bool IsNoItemInList
        {
            set
            {
                SetProperty(ref _isNoItemInList, value);
            }
            get
            {
                return _isNoItemInList;
            }
        }

        bool _isBusy;
        public bool IsBusy
        {
            set
            {
                if (value == true)
                    MiveRel.Commons.CommonHelper.ShowLoadingPopup("Đang tải...");
                else
                    MiveRel.Commons.CommonHelper.HideLoadingPopup();
                SetProperty(ref _isBusy, value);
            }
            get
            {
                return _isBusy;
            }
        }

        string _keyWord;
        public string KeyWord
        {
            set
            {
                SetProperty(ref _keyWord, value);
            }
            get
            {
                return _keyWord;
            }
        }

        public ObservableCollection<RemainingCODReceiptItemViewModel> PreviewList { set; get; }

        public string GroupKey { set; get; }

        public string FilterType { set; get; }

        /// <summary>
        /// Holds the zero-based index of the last requested page; it starts at -1 so the first load
        /// asks for page 0.
        /// </summary>
        int _currentPageIndex { set; get; }
        int _pageSize { set; get; }
        bool _isEndedList { set; get; }

        int _total;
        /// <summary>
        /// Comes from the 30-day summary, not from the rows loaded into PreviewList, so it can
        /// differ from the list length.
        /// </summary>
        public int Total
        {
            set
            {
                SetProperty(ref _total, value);
            }
            get
            {
                return _total;
            }
        }

        int _selectionTotal;
        public int SelectionTotal
        {
            set
            {
                SetProperty(ref _selectionTotal, value);
            }
            get
            {
                return _selectionTotal;
            }
        }

        decimal _totalAmount;
        public decimal TotalAmount
        {
            set
            {
                SetProperty(ref _totalAmount, value);
            }
            get
            {
                return _totalAmount;
            }
        }

        decimal _totalSelectionAmount;
        public decimal TotalSelectionAmount
        {
            set
            {
                SetProperty(ref _totalSelectionAmount, value);
            }
            get
            {
                return _totalSelectionAmount;
            }
        }

        public CashReceiptCODViewModel()
        {
            PreviewList = new ObservableCollection<RemainingCODReceiptItemViewModel>();
            IsLoaded = false;
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            KeyWord = String.Empty;
            _isEndedList = false;
        }

        public void LoadData()
        {
            PreviewList.Clear();
            // Passing isRefresh as true resets the paging fields, so a reload starts again at page
            // 0 even after later pages were loaded.
            LoadSendMailerPreview(true);
            LoadRemainingCODReceiptCount();
        }

        /// <summary>
        /// The window runs from midnight 30 days ago to midnight today. A null result sets both
        /// totals to zero, while an error keeps the old totals and raises ErrorNotify.
        /// </summary>
        public async void LoadRemainingCODReceiptCount()
        {
            var toDate = DateTime.Now.Date;
            var fromDate = toDate.AddDays(-30);
            var dataResult = await App.Controller.GetRemainingCODReceiptCountAsync(fromDate, toDate);
            if (!dataResult.IsError)
            {
                var countResult = dataResult.Data;
                if (countResult != null)
                {
                    Total = countResult.Count;
                    TotalAmount = countResult.CODAmount;
                } 
                else
                {
                    Total = 0;
                    TotalAmount = 0;
                }
            } 
            else
            {
                ErrorNotify(this, dataResult.Message);
            }
        }

        /// <summary>
        /// Returns the underlying mailers of items whose IsSelected is 1, in list order; the result
        /// is empty when none are selected.
        /// </summary>
        public List<MailerCODDelivery> GetSelectedItems()
        {
            return PreviewList.Where(o => o.IsSelected == (short)1).Select(o => o.Mailer).ToList();
        }

        /// <summary>
        /// The window here is 7 days, shorter than the 30-day summary. isLoadMore keeps the
        /// empty-state flag unchanged on a failed load so an existing list is not hidden.
        /// </summary>
        public async void LoadSendMailerPreview(bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }
            
            if (_isEndedList) return;
            _currentPageIndex++;
            IsBusy = true;
            IsNoItemInList = false;
            var toDate = DateTime.Now.Date;
            var fromDate = toDate.AddDays(-7);
            var dataResult = await App.Controller.GetAllMailerCODPreviewAsync(fromDate, toDate, KeyWord, _currentPageIndex, _pageSize);
            Device.BeginInvokeOnMainThread(() => 
            {
                if (!dataResult.IsError)
                {
                    var data = dataResult.Data;
                    if (data != null && data.Count > 0)
                    {
                        // A page shorter than _pageSize marks the end of the list, so later
                        // load-more calls return without a request.
                        if (data.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }
                        RemainingCODReceiptItemViewModel item;
                        foreach (var r in data)
                        {
                            // New items start unselected (0); GetSelectedItems only picks items
                            // set to 1.
                            item = new RemainingCODReceiptItemViewModel
                            {
                                Mailer = r,
                                IsSelected = 0,
                            };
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
                        // The empty state is shown only when the list is also still empty, so an
                        // empty page after earlier rows only ends paging.
                        if (!isLoadMore && !PreviewList.Any())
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
                    // Lowering the index undoes the earlier increment, so a retry asks for the
                    // same page again.
                    _currentPageIndex--;
                    ErrorNotify(this, dataResult.Message);
                }
                IsBusy = false;
            });
        }
    }
}
