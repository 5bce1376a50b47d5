/*
 * Loads advance-payment previews from App.Controller one page at a time, wraps each row as a
 * selectable item, and sends the selected document IDs for approval. LoadData requests the first
 * page, later calls with isLoadMore append the next page, and isRefresh clears the list and starts
 * again at page 0. The loading and approval methods share the paging fields and the IsBusy flag,
 * whose setter shows or hides the loading popup.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class ApproveAPViewModel : BaseItemViewModel
    {
        public bool IsLoaded { get; set; }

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
        /// <summary>
        /// The popup is shown or hidden on every assignment, before SetProperty runs, so each true
        /// must be matched by a false or the popup stays up.
        /// </summary>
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

        public ObservableCollection<ApproveAPItemVM> PreviewList { set; get; }

        /// <summary>
        /// Holds the zero-based index of the last requested page; it starts at -1 so the first load
        /// asks for page 0.
        /// </summary>
        int _currentPageIndex { set; get; }
        int _pageSize { set; get; }
        /// <summary>
        /// Once this is set, loads return at once until a refresh clears it.
        /// </summary>
        bool _isEndedList { set; get; }

        public ApproveAPViewModel()
        {
            PreviewList = new ObservableCollection<ApproveAPItemVM>();
            IsLoaded = false;
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            KeyWord = String.Empty;
            _isEndedList = false;
        }

        public void LoadData()
        {
            LoadSuggestAdvancePaymentPreview();
        }
        /// <summary>
        /// isLoadMore leaves IsNoItemInList untouched on an empty or failed page, so a list that
        /// already has rows is never flagged empty; for example, with a page size of 20, page 0
        /// returns 20 rows and stays open, then page 1 returns 5 and ends the list.
        /// </summary>
        public async void LoadSuggestAdvancePaymentPreview(bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }
            if (_isEndedList) return;
            // The index is raised before the request and lowered again on error, so a retry asks
            // for the same page.
            _currentPageIndex++;
            IsBusy = true;
            IsNoItemInList = false;
            var dataResult = await App.Controller.GetAllSGAdvancePaymentPreviewAsync(KeyWord, _currentPageIndex, _pageSize);
            // List and flag changes are applied through Device.BeginInvokeOnMainThread after the
            // await returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    var data = dataResult.Data;
                    if (data != null && data.Count > 0)
                    {
                        // A page shorter than _pageSize is taken as the last page, so no further
                        // request is made.
                        if (data.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }
                        ApproveAPItemVM item;
                        foreach (var r in data)
                        {
                            // New items start unselected (0); only items set to 1 are later sent
                            // for approval.
                            item = new ApproveAPItemVM
                            {
                                SendMailer = r,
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
                    _currentPageIndex--;
                    ErrorNotify(this, dataResult.Message);
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Collects items whose IsSelected is 1 and joins their DocumentIDs with commas, such as
        /// "12,15,40", then sends them with approvestatus; it returns the response Data on success
        /// and the response Message on error.
        /// </summary>
        public async Task<string> ApproveSGAdvancePaymentAsync(string approvestatus)
        {
            IsBusy = true;
            string result = string.Empty;
            var selectedItem = PreviewList.Where(o => o.IsSelected == (short)1).Select(o => o.SendMailer).ToList();
            if (selectedItem.Count > 0)
            {
                var docids = string.Join(",", selectedItem.Select(x => x.DocumentID.ToString()).ToArray());
                var dataResult = await App.Controller.ApproveSGAdvancePaymentAsync(docids, approvestatus);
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
                // With nothing selected, no request is sent and this fixed message is returned.
                result = "Vui lòng chọn ít nhất 1 chứng từ";
            }
            IsBusy = false;
            return result;

            
        }
    }

    public class ApproveAPItemVM : BaseItemViewModel
    {
        public ApproveSGAdvancePaymentModel SendMailer { get; set; }

        short _isSelected;
        public short IsSelected
        {
            set
            {
                SetProperty(ref _isSelected, value);
            }
            get
            {
                return _isSelected;
            }
        }
    }

}
