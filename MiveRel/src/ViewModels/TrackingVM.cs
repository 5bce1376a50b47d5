using API.Models;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms;
using ZXing.Mobile;
namespace MiveRel.ViewModels {
    /// <summary>
    /// Class of the Tracking VM
    /// </summary>
    /// <seealso cref="BaseItemViewModel" />
    public class TrackingVM : BaseItemViewModel {
        #region [Field]
        /// <summary>
        /// Biến check danh sách rỗng
        /// </summary>
        private bool _isNoItemInList;
        /// <summary>
        /// The _is busy
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// The _key word
        /// </summary>
        private string _keyWord;
        /// <summary>
        /// The _mailerid
        /// </summary>
        private string _mailerid;
        /// <summary>
        /// Tên dịch vụ được chọn
        /// </summary>
        private string _ProviderID;
        /// <summary>
        /// The _provider dic
        /// </summary>
        private Dictionary<string, string> _ProviderDic = new Dictionary<string, string>();
        #endregion

        #region [Property]
        /// <summary>
        /// Gets or sets a value indicating whether this instance is loaded.
        /// </summary>
        /// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
        public bool IsLoaded { set; get; }

        /// <summary>
        /// Get or set IsNoItemInList.
        /// </summary>
        /// <value> The value IsNoItemInList.</value>
        public bool IsNoItemInList {
            // Every assignment raises ShowAdd or HideAdd, even when the value is unchanged, so the
            // add prompt follows the last value set.
            set {
                SetProperty(ref _isNoItemInList, value, "IsNoItemInList");
                if (value)
                    CompleteNotify(null, "ShowAdd");
                else {
                    CompleteNotify(null, "HideAdd");
                };

            }
            get { return _isNoItemInList; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy {
            get { return _isBusy; }
            // Each assignment calls the popup helper before the value is stored, even when the
            // value is unchanged.
            set {
                if (value)
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                else
                    CommonHelper.HideLoadingPopup();

                SetProperty(ref _isBusy, value, "IsBusy");
            }
        }

        /// <summary>
        /// Gets or sets the key word.
        /// </summary>
        /// <value>The key word.</value>
        public string KeyWord {
            set { SetProperty(ref _keyWord, value, "KeyWord"); }
            get { return _keyWord; }
        }

        /// <summary>
        /// Gets or sets the mailer identifier.
        /// </summary>
        /// <value>The mailer identifier.</value>
        public string MailerID {
            set { SetProperty(ref _mailerid, value, "MailerID"); }
            get { return _mailerid; }
        }

        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        public string DeviceID { get; set; }

        /// <summary>
        /// Lấy danh sách dịch vụ
        /// </summary>
        /// <value>The providers.</value>
        public List<string> Providers => _ProviderDic.Keys.ToList();

        /// <summary>
        /// Gets or sets the provider identifier.
        /// </summary>
        /// <value>The provider identifier.</value>
        public string ProviderID {
            get { return _ProviderID; }
            set { SetProperty(ref _ProviderID, value, "ProviderID"); }
        }

        /// <summary>
        /// Gets or sets the preview list.
        /// </summary>
        /// <value>The preview list.</value>
        public ObservableCollection<TrackingM> PreviewList { set; get; }

        /// <summary>
        /// Current index of page
        /// </summary>
        /// <value>The index of the current page.</value>
        private int _currentPageIndex { set; get; }

        /// <summary>
        /// Number item of each item
        /// </summary>
        /// <value>The size of the page.</value>
        private int _pageSize { set; get; }

        /// <summary>
        /// Kiểm tra đã hết dữ liệu hay chưa 
        /// Đúng : Đã hết / False : Chưa hết
        /// </summary>
        /// <value><c>true</c> if this instance is ended list; otherwise, <c>false</c>.</value>
        private bool _isEndedList { set; get; }
        #endregion

        #region [Constructor]
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceid">The deviceid.</param>
        public TrackingVM(string deviceid) {
            // Created once. A refresh clears this instance rather than replacing it, since the
            // property raises no change notification.
            PreviewList = new ObservableCollection<TrackingM>();

            IsLoaded = false;
            // Starts at -1 because each load increments before requesting, so the first request
            // asks for page 0.
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            KeyWord = string.Empty;
            _isEndedList = false;

            DeviceID = deviceid;
        }
        #endregion

        #region [Method]

        /// <summary>
        /// Scans this instance.
        /// </summary>
        public async void Scan() {
            var s = new MobileBarcodeScanner();

            //Start scanning
            var result = await s.Scan();
            // A null or empty result leaves MailerID as it was.
            if (result != null && !string.IsNullOrEmpty(result.Text))
                MailerID = result.Text;
        }

        public async Task LoadProviderService() {
            CommonHelper.ShowLoadingPopup("Đang tải...");
            try {
                DataResponse<List<ValueListCBX>> dataResult = await App.Controller.LoadProviderTrackingAsync();
                if (!dataResult.IsError) {
                    var data = dataResult.Data;
                    foreach (var item in data) {
                        // The dictionary is never cleared, so a Name already present, from this
                        // list or an earlier call, throws. The catch below reports it and keeps
                        // the entries added so far.
                        _ProviderDic.Add(item.Name, item.ID);
                    }
                    if (data.Any()) {
                        ProviderID = data.First().Name;
                    }
                    IsLoaded = true;
                }
                else {
                    ErrorNotify(this, dataResult.Message);
                }
            }
            catch (Exception ex) {
                ErrorNotify(this, ex.Message);
            }
            // Runs after both success and failure. ProviderID becomes the first loaded key, or
            // null when none loaded.
            ProviderID = Providers.FirstOrDefault();
            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Lấy về các click button trên extended list
        /// </summary>
        /// <returns>The data extended list.</returns>
        /// <param name="listType">List type.</param>
        public ExtendedListData GetDataExtendedList(ExtendedList listType) {
            // List types other than PROVINDER return a fresh ExtendedListData with no data set.
            var data = new ExtendedListData();
            switch (listType) {
                case ExtendedList.PROVINDER:
                    data.Data = Providers;
                    data.Type = ExtendedType.PROVIDER_TYPE;
                    break;
            }
            return data;
        }

        /// <summary>
        /// Lấy giá trị trên popup extended list
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="listType">List type.</param>
        public void UpdateDataFromExtendedList(string data, ExtendedList listType) {
            switch (listType) {
                case ExtendedList.PROVINDER:
                    ProviderID = data;
                    break;
            }
        }

        /// <summary>
        /// Creates the mailer tracking.
        /// </summary>
        /// <param name="deviceid">The device identifier.</param>
        /// <param name="mailerid">The mailer identifier.</param>
        /// <param name="title">The title.</param>
        public async void CreateMailerTracking(string deviceid, string mailerid, string title) {
            CommonHelper.ShowLoadingPopup("Đang tải...");

            var track = new TrackingM();
            track.MailerID = mailerid;
            track.DeviceID = deviceid;
            track.Title = title;
            // A null or unknown ProviderID (no provider loaded or chosen) sends no provider, and the
            // server's answer is shown.
            string providerId;
            _ProviderDic.TryGetValue(ProviderID ?? string.Empty, out providerId);
            track.ProviderID = providerId;

            var dataResult = await App.Controller.PostAddTrackingAsync(track);
            // The popup closes before the outcome is reported, on success and on error.
            CommonHelper.HideLoadingPopup();
            if (!dataResult.IsError) {
                CompleteNotify(this, dataResult.Message);
            }
            else {
                ErrorNotify(this, dataResult.Message);
            }
        }

        /// <summary>
        /// Deletes the mailer tracking.
        /// </summary>
        /// <param name="mailerid">The mailerid.</param>
        public async void DeleteMailerTracking(string mailerid) {
            CommonHelper.ShowLoadingPopup("Đang tải...");

            var track = new TrackingM();
            track.MailerID = mailerid;
            // Uses the device ID given at construction, not one passed by the caller.
            track.DeviceID = DeviceID;

            var dataResult = await App.Controller.PostDelTrackingAsync(track);
            CommonHelper.HideLoadingPopup();
            if (!dataResult.IsError) {
                CompleteNotify(this, dataResult.Message);
            }
            else {
                ErrorNotify(this, dataResult.Message);
            }
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        public void LoadData() {
            // Full reload: clears the list and restarts from page 0.
            LoadTrackingVMPreview(true);
        }

        /// <summary>
        /// Loads the tracking vm preview.
        /// </summary>
        /// <param name="isRefresh">if set to <c>true</c> [is refresh].</param>
        /// <param name="isLoadMore">if set to <c>true</c> [is load more].</param>
        public async void LoadTrackingVMPreview(bool isRefresh = false, bool isLoadMore = false) {
            // Refresh resets paging so the increment below yields page 0.
            if (isRefresh) {
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }
            // Once the end is reached, calls without refresh do nothing.
            if (!_isEndedList) {
                // Advanced before the request and rolled back on error, so the next load asks
                // for the failed page again.
                _currentPageIndex++;
                IsBusy = true;
                // Hide the empty-list prompt while a page is loading.
                IsNoItemInList = false;
                var dataResult = await App.Controller.GetTrackingListPreviewAsync(DeviceID, KeyWord, _currentPageIndex, _pageSize);

                // The list and bound properties are changed on the UI thread, since the await may
                // resume elsewhere.
                Device.BeginInvokeOnMainThread(() => {
                    if (!dataResult.IsError) {
                        var data = dataResult.Data;
                        if (data != null && data.Count > 0) {
                            // A short page marks the end. With a page size of 20, a page of 7
                            // items is the last. A full last page of 20 leaves the end open; the
                            // next call gets 0 items and sets it.
                            if (data.Count < _pageSize) {
                                _isEndedList = true;
                            }
                            foreach (var item in data) {
                                PreviewList.Add(item);
                            }
                            IsLoaded = true;
                            // Load-more leaves the empty prompt alone, since earlier pages are
                            // already shown.
                            if (!isLoadMore) {
                                IsNoItemInList = false;
                            }
                        }
                        else {
                            if (!isLoadMore) {
                                IsNoItemInList = true;
                            }
                            _isEndedList = true;
                        }
                    }
                    else {
                        // An error does not mark the end, so a later call asks again.
                        if (!isLoadMore) {
                            IsNoItemInList = true;
                        }
                        _currentPageIndex--;
                        ErrorNotify(this, dataResult.Message);
                    }
                    // Cleared on every outcome, which also hides the loading popup.
                    IsBusy = false;
                });
            }
        }
        #endregion
    }
}
