/*
 * Loads a paged list of advance payment suggestions, filtered by KeyWord, into PreviewList. It
 * uses the same page index, end-of-list flag and busy popup handling as the send-mailer list.
 * LoadData always refreshes, so each call clears the list and starts again from page 0. Later
 * pages come from calling LoadSuggestAdvancePaymentPreview without isRefresh.
 */
using API.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class SuggestAdvancePaymentViewModel : BaseItemViewModel
    {
        public bool IsLoaded { get; set; }

        private bool _isNoItemInList;
        public bool IsNoItemInList
        {
            get
            {
                return _isNoItemInList;
            }
            set
            {
                SetProperty(ref _isNoItemInList, value, "IsNoItemInList");
            }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            // Every assignment shows or hides the popup before SetProperty runs, even one that
            // repeats the current value.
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

                SetProperty(ref _isBusy, value, "IsBusy");
            }

            get
            {
                return _isBusy;
            }
        }

        private string _keyWord;
        public string KeyWord
        {
            get
            {
                return _keyWord;
            }
            set
            {
                SetProperty(ref _keyWord, value, "KeyWord");
            }
        }

        public ObservableCollection<ApproveAPItemVM> PreviewList { get; set; }
        private int _currentPageIndex { get; set; }
        private int _pageSize { get; set; }
        private bool _isEndedList { get; set; }

        public SuggestAdvancePaymentViewModel()
        {
            PreviewList = new ObservableCollection<ApproveAPItemVM>();
            IsLoaded = false;
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            KeyWord = string.Empty;
            _isEndedList = false;
        }

        /// <summary>
        /// Each call discards the pages already loaded and any end-of-list state.
        /// </summary>
        public void LoadData()
        {
            LoadSuggestAdvancePaymentPreview(true);
        }

        /// <summary>
        /// Fetches the next page of suggestions and appends it. isRefresh resets the list and
        /// paging first, and isLoadMore stops a later page from setting the empty-list flag. The
        /// result is applied on the UI thread after the controller call completes.
        /// </summary>
        public async void LoadSuggestAdvancePaymentPreview(bool isRefresh = false, bool isLoadMore = false)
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

            // After a refresh sets the index to -1, this makes the first request page 0, and the
            // next call without isRefresh asks for page 1.
            _currentPageIndex++;

            IsBusy = true;
            IsNoItemInList = false;
            
            var dataResult = await App.Controller.GetAllSGAdvancePaymentEmpAsync(KeyWord, _currentPageIndex, _pageSize);

            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    var myList = dataResult.Data;
                    if (myList != null && myList.Count > 0)
                    {
                        // neu so luong tra ve it hon page size nghia la da load het, khong load tiep nua
                        if (myList.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }


                        foreach (var item in myList)
                        {
                            // Each row starts unselected, with the fetched record stored in its
                            // SendMailer property.
                            var viewItem = new ApproveAPItemVM()
                            {
                                SendMailer = item,
                                IsSelected = 0
                            };
                            PreviewList.Add(viewItem);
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

                        // An empty page ends paging even when the previous page was exactly full,
                        // so one extra fetch is needed to find the end.
                        _isEndedList = true;
                    }
                }
                else
                {
                    if (!isLoadMore)
                    {
                        IsNoItemInList = true;
                    }

                    // Stepping the index back keeps the failed page as the next one requested, so
                    // a retry repeats the same index.
                    _currentPageIndex--;
                    ErrorNotify(this, dataResult.Message);
                }

                IsBusy = false;
            });
        }
    }
}
