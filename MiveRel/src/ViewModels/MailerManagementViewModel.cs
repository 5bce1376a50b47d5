/*
 * Shows a paged list of accepted mailers for a date range, customer and keyword, next to an input
 * item model that does the scanning and its own data loading. LoadData loads the input model and
 * then the first preview page. Later calls to LoadQuickInputPreview either append the next page
 * or, on refresh, start again from page zero. The page index and the end-of-list flag persist
 * between calls and decide what each call requests. Results are applied on the main thread, and
 * IsBusy brackets every request with a loading popup.
 */
using API.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class MailerManagementViewModel : BaseItemViewModel
    {
        public bool IsLoaded { get; set; }
        // 1. Item Model for input
        private MailerManagementItemViewModel _input;
        public MailerManagementItemViewModel Input
        {
            get
            {
                return this._input;
            }
            set
            {
                this.SetProperty(ref this._input, value);
            }
        }

        /// <summary>
        /// No item in list or not
        /// </summary>
        private bool _isNoItemInList;
        public bool IsNoItemInList
        {
            get
            {
                return this._isNoItemInList;
            }
            set
            {
                this.SetProperty(ref this._isNoItemInList, value);
            }
        }

        /// <summary>
        /// Determine is loading
        /// </summary>
        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return this._isBusy;
            }
            set
            {
				// Every change of the flag also shows or hides the shared loading popup, so
				// setting it true must be paired with setting it false.
				if (value)
				{
					MiveRel.Commons.CommonHelper.ShowLoadingPopup("Đang tải...");
				}
				else
				{
					MiveRel.Commons.CommonHelper.HideLoadingPopup();
				}
                this.SetProperty(ref this._isBusy, value);
            }
        }

        /// <summary>
        /// Accepted mailer list
        /// </summary>
        public ObservableCollection<AcceptMailerItemViewModel> PreviewList { get; set; }

        public TabbedPage Page { get; set; }

        // criteria
        public string FilterType { get; set; }

        /// <summary>
        /// Recomputed from FilterType and ToDate on every preview load, so a value assigned here
        /// from outside is replaced before the request.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public string CustomerId { get; set; }

        private string _keyWord;
        public string KeyWord
        {
            get
            {
                return this._keyWord;
            }
            set
            {
                this.SetProperty(ref this._keyWord, value);
            }
        }

        /// <summary>
        /// Zero-based index of the last page requested; -1 means nothing has been requested yet.
        /// </summary>
        private int _currentPageIndex { get; set; }
        private int _pageSize { get; set; }
        /// <summary>
        /// Set once a short or empty page arrives; further non-refresh loads then return without
        /// calling the server.
        /// </summary>
        private bool _isEndedList { get; set; }

        public MailerManagementViewModel()
        {
            this.PreviewList = new ObservableCollection<AcceptMailerItemViewModel>();
            this.Input = new MailerManagementItemViewModel();
            this.IsLoaded = false;

            this._currentPageIndex = -1;
            this._pageSize = GlobalParameter.PAGE_SIZE;
            this.KeyWord = string.Empty;
            this._isEndedList = false;

            this.ToDate = DateTime.Now;
            this.FromDate = ToDate.AddDays(-7);
            this.CustomerId = null;

            // Passes the input model's errors on with their original sender, so they reach the
            // same ErrorNotify path as the list errors.
            this.Input.ProcessDataError += new BaseItemViewModel.ProcessDataErrorDelegate(this.Input_ProcessDataError);
        }

        private void Input_ProcessDataError(object sender, string error)
        {
            this.ErrorNotify(sender, error);
        }

        public void Scan()
        {
            this.Input.Scan();
        }

        public void LoadData()
        {
            this.Input.LoadData();
            // Runs without refresh, so a repeated call appends the next page rather than
            // reloading.
            this.LoadQuickInputPreview();
        }

        /// <summary>
        /// Load accepted mailer items page by page
        /// </summary>
        public async void LoadQuickInputPreview(bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                this.PreviewList.Clear();
                this._isEndedList = false;
                this._currentPageIndex = -1;
            }

            if (this._isEndedList)
            {
                return;
            }

            // With a page size of 20, the first call asks for page 0. If that page returns 20
            // items, the next call asks for page 1. If page 1 returns 7 items, the list is marked
            // ended.
            this._currentPageIndex++;

            this.IsBusy = true;
            this.IsNoItemInList = false;
            // The period picked in the toolbar (FILTER_TYPES_VALUE) ends today; without one the last 7 days are listed.
            this.FromDate = this.FilterType == "day" ? this.ToDate.Date : this.FilterType == "month" ? this.ToDate.AddMonths(-1) : this.FilterType == "quarter" ? this.ToDate.AddMonths(-3) : this.ToDate.AddDays(-7);
            var dataResult = await App.Controller.GetAllAcceptMailerAsync(this.FromDate, this.ToDate, this.CustomerId, this.KeyWord, this._currentPageIndex, this._pageSize);
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    var itemList = dataResult.Data;
                    // A null or empty page ends the list; if this is not a load-more call, the
                    // empty-list state is also shown.
                    if (itemList != null && itemList.Count > 0)
                    {
                        if (itemList.Count < this._pageSize)
                        {
                            this._isEndedList = true;
                        }

                        foreach (var item in itemList)
                        {
                            this.PreviewList.Add(new AcceptMailerItemViewModel
                            {
                                MailerCurrent = item
                            });
                        }
                        this.IsLoaded = true;

                        // Load-more calls leave the empty-list flag alone, so a page that ends the
                        // list does not hide items already shown.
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
                    // Steps back so that the next call retries the same page instead of skipping
                    // it.
                    this._currentPageIndex--;
                    this.ErrorNotify(this, dataResult.Message);
                }

                this.IsBusy = false;
            });
        }
    }
}
