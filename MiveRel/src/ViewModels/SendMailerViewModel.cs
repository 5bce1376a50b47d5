/*
 * Loads a paged list of send-mailer previews from the last seven days into PreviewList so the user
 * can pick items, then sends the picked items through one of two controller calls.
 * LoadSendMailerPreview keeps its paging state in _currentPageIndex and _isEndedList. A refresh
 * resets that state, and each fetch moves it forward. LoadData runs the first fetch only while
 * IsLoaded is false. The IsBusy setter drives a loading popup, so both the fetch and the send show
 * it before awaiting the controller and hide it when they finish.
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
    public class SendMailerViewModel : BaseItemViewModel
    {
        public bool IsLoaded { get; set; }

        public string PostOfficeId { get; set; }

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

        public ObservableCollection<SendMailerItemViewModel> PreviewList { get; set; }
        public string GroupKey { get; set; }
        public string FilterType { get; set; }
        /// <summary>
        /// Zero-based index of the last page requested. The value -1 means no page has been
        /// requested yet, so the first increment asks for page 0.
        /// </summary>
        private int _currentPageIndex { get; set; }
        private int _pageSize { get; set; }
        /// <summary>
        /// Set once a page comes back short or empty, after which calls without isRefresh return
        /// before fetching.
        /// </summary>
        private bool _isEndedList { get; set; }

        public SendMailerViewModel()
        {
            PreviewList = new ObservableCollection<SendMailerItemViewModel>();
            IsLoaded = false;
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            KeyWord = string.Empty;
            _isEndedList = false;
        }

        public void LoadData()
        {
            // Only the first appearance loads: a return from a pushed page would append the next
            // page while the send reloads the list.
            if (!IsLoaded)
                LoadSendMailerPreview();
        }

        /// <summary>
        /// Fetches the next page and appends it to PreviewList. isRefresh first clears the list and
        /// the paging state. isLoadMore stops the empty-list flag from being set to true for a page
        /// after the first. The result is applied inside BeginInvokeOnMainThread, so PreviewList
        /// and the flags change on the UI thread.
        /// </summary>
        public async void LoadSendMailerPreview(bool isRefresh = false, bool isLoadMore = false)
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

            _currentPageIndex++;

            IsBusy = true;
            IsNoItemInList = false;

            var now = DateTime.Now;
            var toDate = now.Date;
            // The window runs from midnight seven days back to midnight today: if now is day D at
            // 14:00, fromDate is D−7 at 00:00 and toDate is D at 00:00.
            var fromDate = toDate.AddDays(-7);
            string postOfficeCode = null;

            var dataResult = await App.Controller.GetAllSendMailerPreviewAsync(fromDate, toDate, postOfficeCode, KeyWord, _currentPageIndex, _pageSize);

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
                            var viewItem = new SendMailerItemViewModel()
                            {
                                SendMailer = item,
                                IsSelected = 0
                            };
                            PreviewList.Add(viewItem);
                        }

                        // IsLoaded becomes true only after a non-empty page, so after an empty or
                        // failed first load, the next LoadData call fetches again.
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

                        // An empty page also ends paging when the previous page was exactly full.
                        // For example, 40 items with a page size of 20 take three fetches, and the
                        // third returns nothing.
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
                    // a retry asks for the same index instead of skipping it.
                    _currentPageIndex--;
                    ErrorNotify(this, dataResult.Message);
                }

                IsBusy = false;
            });
        }

        /// <summary>
        /// Sends only the items whose IsSelected is 1, choosing the controller call by type;
        /// postOfficeId is passed only on the province route. The result is the server's data on
        /// success or its message on error. If nothing is selected, the controller is not called
        /// and the result is a prompt to pick at least one item. A message comes back in every
        /// case.
        /// </summary>
        public async Task<string> SendMailerAsync(SendMailerType type, string postOfficeId = null)
        {
            IsBusy = true;
            string messErr = string.Empty;

            IEnumerable<SendMailerItemViewModel> myListItems = PreviewList.Where(o => o.IsSelected == 1);
            var myList = myListItems.Select(o => o.SendMailer).ToList();
            if (myList.Count > 0)
            {
                DataResponse<string> dataResult = null;

                if (type == SendMailerType.ToTTKT)
                {
                    dataResult = await App.Controller.SendMailerToTTKTAsync(myList);
                }
                else
                {
                    dataResult = await App.Controller.SendMailerToProvinceAsync(myList, postOfficeId);
                }

                if (!dataResult.IsError)
                {
                    messErr = dataResult.Data;
                }
                else
                {
                    messErr = dataResult.Message;
                }
            }
            else
            {
                messErr = "Vui lòng chọn ít nhất 1 chuyến thư";
            }

            IsBusy = false;

            return messErr;
        }
    }
}
