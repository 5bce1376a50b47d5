/*
 * Fills a delivery form for one parcel, first from the list row it was opened from and then from
 * the server. LoadData fetches the detail and the status, reason and province lists, and
 * SetLocationAsync walks province, district and ward so that each name is looked up only after its
 * list is loaded. Picker choices come back by shown name through UpdateDataFromExtendedList and
 * become ids only at save time, through the five name-to-id dictionaries. SaveDelivery needs
 * LoadData to have set _delivery, which ValidateData also checks; it uploads the photo, then the
 * signature, then posts the updated model as a delivery or a return. Dispose cancels a running GPS
 * read and deletes signature files other than the current one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using Xamarin.Forms;
using XLabs.Platform.Services.Geolocation;

namespace MiveRel.ViewModels
{
    /// <summary>
    /// One delivery attempt of a parcel: status, reason, receiver, address, photo, signature and
    /// the COD items the customer took. It is sent as a delivery or, from the return page, as a
    /// return.
    /// </summary>
    public class DeliveryDetailViewModel : BaseItemViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Each list maps the name shown in the picker to the id sent to the server.
        /// </summary>
        private Dictionary<string, string> _statusDic = new Dictionary<string, string>();
        private Dictionary<string, string> _reasonDic = new Dictionary<string, string>();
        private Dictionary<string, string> _provinceDic = new Dictionary<string, string>();
        private Dictionary<string, string> _districtDic = new Dictionary<string, string>();
        private Dictionary<string, string> _wardDic = new Dictionary<string, string>();

        /// <summary>
        /// The detail loaded from the server; saving sends it back with the form's values.
        /// </summary>
        private DeliveryModel _delivery;
        /// <summary>
        /// Path of the last photo taken; it stays null until TakePicture gets a path, and then
        /// UploadImageAsync returns an empty string and no photo is sent.
        /// </summary>
        private string _picturePath;
        /// <summary>
        /// Created anew by each GetAddress call; Dispose cancels the latest one so a pending
        /// position read stops when the page goes away.
        /// </summary>
        private CancellationTokenSource _gpsCancel;

        /// <summary>
        /// Every signature path handed to the signature screen; only ImageSignPath is sent.
        /// </summary>
        public List<string> lstImageSignPath = new List<string>();

        #endregion

        #region Constructor

        public DeliveryDetailViewModel(DeliveryItemViewModel item, Page page)
        {
            // The row's values let the form show something before LoadData; LoadData later
            // overwrites the amounts, and overwrites Address only when the server has a detail
            // address.
            MailerId = item.MailerId;
            DocumentId = item.DocumentId;
            Description = item.Description;
            PhoneNumber = item.PhoneNumber;
            Address = item.Address;
            CODAmount = item.CODAmount;
            Amount = item.Amount;
            TotalReceipt = item.TotalReceipt;
            DeliveryInfo = new ObservableCollection<DeliveryDateInfoItem>();
        }

        #endregion

        #region Binding

        /// <summary>
        /// Set only at the end of a LoadData that got the detail and all three lists; it stays
        /// false after any failure.
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Path of the current signature file, set from outside this class;
        /// DisplaySignedPictureAndroid shows it, SaveDelivery uploads it and Dispose keeps it while
        /// deleting the others.
        /// </summary>
        public string ImageSignPath { get; set; }

        /// <summary>
        /// Earlier attempts of this delivery; its Count is the number of attempts made.
        /// </summary>
        public ObservableCollection<DeliveryDateInfoItem> DeliveryInfo { get; set; }

        private string _mailerId;
        public string MailerId
        {
            get { return _mailerId; }
            set { SetProperty(ref _mailerId, value); }
        }

        private string _documentId;
        public string DocumentId
        {
            get { return _documentId; }
            set { SetProperty(ref _documentId, value); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        private string _phoneNumber;
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { SetProperty(ref _phoneNumber, value); }
        }

        private decimal _CODAmount;
        public decimal CODAmount
        {
            get { return _CODAmount; }
            set { SetProperty(ref _CODAmount, value); }
        }

        private decimal _amount;
        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value); }
        }

        private decimal _totalReceipt;
        public decimal TotalReceipt
        {
            get { return _totalReceipt; }
            set { SetProperty(ref _totalReceipt, value); }
        }

        private string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                if (SetProperty(ref _status, value))
                {
                    // Only a delivered parcel has a receiver and a signature; any other status
                    // needs a reason instead.
                    IsDisableDeliveryTo = _status == GlobalParameter.DELEVERY_COMPLETE_STATUS;
                }
            }
        }

        private string _reason;
        public string Reason
        {
            get { return _reason; }
            set { SetProperty(ref _reason, value); }
        }

        private bool _isDisableDeliveryTo;
        public bool IsDisableDeliveryTo
        {
            get { return _isDisableDeliveryTo; }
            set
            {
                if (SetProperty(ref _isDisableDeliveryTo, value))
                {
                    // IsReasonEnabled is computed from this flag and has no field of its own, so
                    // its change is raised here by hand; without this a bound reason picker would
                    // keep its old enabled state.
                    NotifyPropertyChanged(nameof(IsReasonEnabled));
                }
            }
        }

        public bool IsReasonEnabled
        {
            get { return !IsDisableDeliveryTo; }
        }

        private string _deliveryTo;
        public string DeliveryTo
        {
            get { return _deliveryTo; }
            set { SetProperty(ref _deliveryTo, value); }
        }

        private string _deliveryNotes;
        public string DeliveryNotes
        {
            get { return _deliveryNotes; }
            set { SetProperty(ref _deliveryNotes, value); }
        }

        private string _province;
        public string Province
        {
            get { return _province; }
            set { SetProperty(ref _province, value); }
        }

        private string _district;
        public string District
        {
            get { return _district; }
            set { SetProperty(ref _district, value); }
        }

        private string _ward;
        public string Ward
        {
            get { return _ward; }
            set { SetProperty(ref _ward, value); }
        }

        private string _address;
        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }

        private ImageSource _pictureSource;
        public ImageSource PictureSource
        {
            get { return _pictureSource; }
            set { SetProperty(ref _pictureSource, value); }
        }

        private bool _isHasPicture;
        public bool IsHasPicture
        {
            get { return _isHasPicture; }
            set { SetProperty(ref _isHasPicture, value); }
        }

        private ImageSource _signingImageSource;
        public ImageSource SigningImageSource
        {
            get { return _signingImageSource; }
            set { SetProperty(ref _signingImageSource, value); }
        }

        private bool _isHasSigningImage;
        public bool IsHasSigningImage
        {
            get { return _isHasSigningImage; }
            set { SetProperty(ref _isHasSigningImage, value); }
        }

        #endregion

        #region Load

        /// <summary>
        /// Loads the delivery detail and the status, reason and province lists; IsLoaded is set
        /// only when all of them arrived.
        /// </summary>
        public async void LoadData()
        {
            // Hidden once at the end, whichever branch runs.
            CommonHelper.ShowLoadingPopup("Đang tải...");

            var detailResponse = await App.Controller.LoadDeliveryDetailAsync(MailerId, DocumentId);
            // A failed detail is reported and nothing else is requested. Otherwise the three lists
            // load one after the other, and && stops at the first Fill that returns false: the
            // later lists are skipped, the form keeps the row's values and IsLoaded stays false.
            if (detailResponse.IsError)
            {
                ErrorNotify(this, detailResponse.Message);
            }
            else if (Fill(await App.Controller.LoadStatusAsync(), _statusDic, o => o.Name, o => o.ID)
                && Fill(await App.Controller.LoadReasonAsync(), _reasonDic, o => o.Name, o => o.ID)
                && Fill(await App.Controller.LoadProvinceAsync("VN"), _provinceDic, o => o.ProvinceName, o => o.ProvinceID))
            {
                var delivery = detailResponse.Data;
                // Kept so that SaveDelivery posts this same object with only the form's fields
                // changed, and so that isHaveSPC and GetCODDetail can read its COD rows.
                _delivery = delivery;
                CODAmount = delivery.CODAmount;
                Amount = delivery.Amount;
                TotalReceipt = delivery.TotalReceipt;
                DeliveryTo = delivery.DeliveryTo;
                DeliveryNotes = delivery.DeliveryNotes;
                // The server gives ids and the form shows names, found through the lists just
                // filled. Setting Status also sets IsDisableDeliveryTo.
                Status = NameOf(_statusDic, delivery.Status);
                Reason = NameOf(_reasonDic, delivery.ReasonNoteID);

                // Cleared first so that a second LoadData does not repeat earlier attempts; each
                // flag adds at most one row, so the list holds 0 to 3 rows in attempt order.
                DeliveryInfo.Clear();
                AddDeliveryInfo(delivery.IsFirst, delivery.DeliveryDate1, delivery.DeliveryTime1, delivery.DeliveryNotes1);
                AddDeliveryInfo(delivery.IsDeliverySecondTimes, delivery.DeliveryDate2, delivery.DeliveryTime2, delivery.DeliveryNotes2);
                AddDeliveryInfo(delivery.IsThird, delivery.DeliveryDate3, delivery.DeliveryTime3, delivery.DeliveryNotes3);

                // This clears District and Ward along the way, which does no harm here because
                // each name is set right after its list loads.
                await SetLocationAsync(delivery.ReceiveProvinceID, delivery.ReceiveDistrictID, delivery.ReceiveWardID);
                // An empty detail address from the server keeps the address that came from the
                // list row.
                if (!string.IsNullOrEmpty(delivery.DetailAddress))
                {
                    Address = delivery.DetailAddress;
                }

                IsLoaded = true;
            }

            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Rows are added only for attempts the server marks as made; the date and notes of an
        /// attempt not made are ignored.
        /// </summary>
        private void AddDeliveryInfo(bool isDone, DateTime? date, DateTime? time, string notes)
        {
            if (isDone)
            {
                // The day of the date is joined with the clock of the time: a date at midnight and
                // a time holding 14:30 give that day at 14:30. With only a date, its own time of
                // day is used; with no date the row shows an empty string even when a time exists.
                var when = date.HasValue && time.HasValue ? date.Value.Date + time.Value.TimeOfDay : date;
                DeliveryInfo.Add(new DeliveryDateInfoItem
                {
                    Date = when.HasValue ? when.Value.ToString("dd/MM/yyyy HH:mm") : string.Empty,
                    Notes = notes
                });
            }
        }

        /// <summary>
        /// Shows the province, district and ward of the given ids, loading the lists below each.
        /// </summary>
        private async Task SetLocationAsync(string provinceId, string districtId, string wardId)
        {
            // Each name lookup must wait for its list: LoadDistrictsAsync clears District and Ward
            // and refills the district list, so District is set only after it returns, and Ward
            // likewise.
            Province = NameOf(_provinceDic, provinceId);
            await LoadDistrictsAsync(provinceId);
            District = NameOf(_districtDic, districtId);
            await LoadWardsAsync(districtId);
            Ward = NameOf(_wardDic, wardId);
        }

        private async Task LoadDistrictsAsync(string provinceId)
        {
            // The ward list belongs to the old district, so it is emptied together with the
            // district list; an empty province id leaves both lists empty.
            _districtDic.Clear();
            _wardDic.Clear();
            District = Ward = string.Empty;
            if (!string.IsNullOrEmpty(provinceId))
            {
                Fill(await App.Controller.LoadDistrictAsync(provinceId), _districtDic, o => o.DistrictName, o => o.DistrictID);
            }
        }

        private async Task LoadWardsAsync(string districtId)
        {
            _wardDic.Clear();
            Ward = string.Empty;
            if (!string.IsNullOrEmpty(districtId))
            {
                Fill(await App.Controller.LoadWardAsync(districtId), _wardDic, o => o.WardName, o => o.WardID);
            }
        }

        #endregion

        #region Pickers

        public ExtendedListData GetDataExtendedList(ExtendedList listType)
        {
            // Only the keys, which are the shown names, go to the picker; a list type not handled
            // here returns an ExtendedListData with Data and Type left unset.
            var result = new ExtendedListData();
            switch (listType)
            {
                case ExtendedList.Status:
                    result.Data = _statusDic.Keys.ToList();
                    result.Type = ExtendedType.STATUS_TYPE;
                    break;
                case ExtendedList.Reason:
                    result.Data = _reasonDic.Keys.ToList();
                    result.Type = ExtendedType.REASON_TYPE;
                    break;
                case ExtendedList.Province:
                    result.Data = _provinceDic.Keys.ToList();
                    result.Type = ExtendedType.PROVINCE_TYPE;
                    break;
                case ExtendedList.District:
                    result.Data = _districtDic.Keys.ToList();
                    result.Type = ExtendedType.DISTRICT_TYPE;
                    break;
                case ExtendedList.Ward:
                    result.Data = _wardDic.Keys.ToList();
                    result.Type = ExtendedType.WARD_TYPE;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The status is applied before the first await, so the page's isHaveSPC check right after
        /// this call sees it. A new province or district reloads the list below it.
        /// </summary>
        public async void UpdateDataFromExtendedList(string data, ExtendedList listType)
        {
            switch (listType)
            {
                case ExtendedList.Status:
                    // With the delivered status the reason is cleared, and SaveDelivery sends no
                    // reason id for it either; any other status keeps the reason already chosen.
                    Status = data;
                    if (IsDisableDeliveryTo)
                    {
                        Reason = string.Empty;
                    }
                    break;
                case ExtendedList.Reason:
                    Reason = data;
                    break;
                case ExtendedList.Province:
                    // Picking the same province again keeps the district and ward; a new one
                    // clears both and loads the districts for its id.
                    if (Province != data)
                    {
                        Province = data;
                        CommonHelper.ShowLoadingPopup("Đang tải...");
                        await LoadDistrictsAsync(IdOf(_provinceDic, data));
                        CommonHelper.HideLoadingPopup();
                    }
                    break;
                case ExtendedList.District:
                    if (District != data)
                    {
                        District = data;
                        CommonHelper.ShowLoadingPopup("Đang tải...");
                        await LoadWardsAsync(IdOf(_districtDic, data));
                        CommonHelper.HideLoadingPopup();
                    }
                    break;
                case ExtendedList.Ward:
                    Ward = data;
                    break;
            }
        }

        /// <summary>
        /// A reason is chosen only for a status other than delivered.
        /// </summary>
        public bool CheckReasonExpand()
        {
            // An empty status is reported before any reason picker opens; otherwise true means the
            // reason list may be opened.
            if (string.IsNullOrEmpty(Status))
            {
                ErrorNotify(this, GlobalParameter.REQUIRE_STATUS_STRING);
                return false;
            }

            return !IsDisableDeliveryTo;
        }

        #endregion

        #region COD items

        /// <summary>
        /// The customer picks the COD items taken only for a parcel that has COD items and a
        /// service marked IsSPC.
        /// </summary>
        public bool isHaveSPC()
        {
            // Both lists must be non-null and non-empty, and at least one service row must carry
            // IsSPC; before LoadData succeeds this is false.
            return _delivery != null
                && _delivery.MailerCODDetail != null && _delivery.MailerCODDetail.Any()
                && _delivery.MailerService != null && _delivery.MailerService.Any(o => o.IsSPC);
        }

        public List<MailerCODDetailModel> GetCODDetail()
        {
            // Returns the loaded model's own list, so changes to its rows reach the saved
            // delivery; with no data a new empty list is returned, and changes to it are kept
            // nowhere.
            return _delivery != null && _delivery.MailerCODDetail != null ? _delivery.MailerCODDetail : new List<MailerCODDetailModel>();
        }

        /// <summary>
        /// The rows carry the customer's choice in IsCustomerSelected and are sent with the
        /// delivery.
        /// </summary>
        public void UpdateSPC(List<MailerCODDetailModel> data)
        {
            if (_delivery != null)
            {
                // Replaces the list on the model that SaveDelivery posts, so the customer's
                // choices travel with the delivery; before a load the data is dropped.
                _delivery.MailerCODDetail = data;
            }
        }

        #endregion

        #region Address, photo, signature

        /// <summary>
        /// Reads the device's position and asks the server for the address there.
        /// </summary>
        public async Task GetAddress()
        {
            var geolocator = DependencyService.Get<IGeolocator>();
            // With no geolocator service registered on the platform, the error is shown and no
            // loading popup is opened.
            if (geolocator == null)
            {
                ErrorNotify(this, GlobalParameter.FAILED_GET_LOCATION_STRING);
                return;
            }

            CommonHelper.ShowLoadingPopup("Đang tải...");
            try
            {
                // A new source for each call; it is stored so that Dispose can cancel the read,
                // and whatever the read then throws is reported by the catch below.
                _gpsCancel = new CancellationTokenSource();
                // Waits up to 10000 ms for a position; any exception from the read, timeout or
                // cancel included, ends in the catch with the generic location error.
                var position = await geolocator.GetPositionAsync(10000, _gpsCancel.Token, false);
                // Coordinates are written with InvariantCulture, so the decimal separator is
                // always a dot: 10.75 stays "10.75" even on a device whose culture writes "10,75".
                var gps = new GPSModel
                {
                    MailerID = MailerId,
                    Lat = position.Latitude.ToString(CultureInfo.InvariantCulture),
                    Lng = position.Longitude.ToString(CultureInfo.InvariantCulture)
                };

                var addressResponse = await App.Controller.PostAddressByGPS(gps);
                if (addressResponse.IsError || addressResponse.Data == null)
                {
                    // A null message falls back to the generic location error text.
                    ErrorNotify(this, addressResponse.Message ?? GlobalParameter.FAILED_GET_LOCATION_STRING);
                }
                else
                {
                    var address = addressResponse.Data;
                    // The server's ids become names through the same province, district and ward
                    // walk that LoadData uses; Address is set afterwards because SetLocationAsync
                    // does not touch it.
                    await SetLocationAsync(address.ProvinceID, address.DistrictID, address.WardID);
                    Address = address.DetailAddress;
                }
            }
            catch (Exception)
            {
                ErrorNotify(this, GlobalParameter.FAILED_GET_LOCATION_STRING);
            }
            finally
            {
                // Runs on the error branch and after exceptions too, so the popup opened above
                // always closes.
                CommonHelper.HideLoadingPopup();
            }
        }

        /// <summary>
        /// Takes a photo with the device camera; a new photo replaces the previous one.
        /// </summary>
        public async Task TakePicture()
        {
            // A null path leaves the earlier photo and its path in place.
            var path = await TakePhotoAsync();
            if (path != null)
            {
                _picturePath = path;
                PictureSource = ImageSource.FromFile(_picturePath);
                IsHasPicture = true;
            }
        }

        /// <summary>
        /// hiển thị hình ảnh chữ ký trên thiết bị android
        /// </summary>
        public void DisplaySignedPictureAndroid()
        {
            // A missing file or an empty path changes nothing, and the previous signature image
            // stays shown.
            if (File.Exists(ImageSignPath))
            {
                SigningImageSource = ImageSource.FromFile(ImageSignPath);
                IsHasSigningImage = true;
            }
        }

        #endregion

        #region Save

        public ValidateResult ValidateData()
        {
            var result = new ValidateResult();
            // The checks run in this order and only the first failure is reported: no loaded
            // detail, then no status, then a delivered status without a receiver. A reason is not
            // required here.
            if (_delivery == null)
            {
                result.IsError = true;
                result.Message = GlobalParameter.CAN_NOT_FIND_DATA_ERROR_STRING;
            }
            else if (string.IsNullOrEmpty(Status))
            {
                result.IsError = true;
                result.Message = GlobalParameter.REQUIRE_STATUS_STRING;
            }
            else if (IsDisableDeliveryTo && string.IsNullOrWhiteSpace(DeliveryTo))
            {
                result.IsError = true;
                result.Message = GlobalParameter.REQUIRE_DELEVERY_TO_STRING;
            }

            return result;
        }

        /// <summary>
        /// Uploads the photo and the signature, then sends the attempt; on success the page is
        /// closed.
        /// </summary>
        public async void SaveDelivery(Page page, bool isReturn)
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");

            // UploadImageAsync returns an empty string when there is no file, so a form with no
            // photo still saves; only a failed upload, which is already reported, returns null.
            // The signature is uploaded only after the photo has succeeded.
            var picture = await UploadImageAsync(_picturePath);
            var signPicture = picture != null ? await UploadImageAsync(ImageSignPath) : null;
            // Either failure stops here with nothing posted and the form left as it is, so the
            // user can save again.
            if (picture == null || signPicture == null)
            {
                CommonHelper.HideLoadingPopup();
                return;
            }

            // Writes into the loaded model itself rather than a copy, so these values stay on
            // _delivery even if the post below fails.
            var delivery = _delivery;
            // The attempt time is the device clock at the moment of saving, not the time the form
            // was opened.
            delivery.DeliveryDate = DateTime.Now;
            // Names go back to ids through the same lists that produced them.
            delivery.Status = IdOf(_statusDic, Status);
            // A delivered parcel sends an empty reason id, whatever Reason holds.
            delivery.ReasonNoteID = IsDisableDeliveryTo ? string.Empty : IdOf(_reasonDic, Reason);
            delivery.DeliveryTo = DeliveryTo;
            delivery.DeliveryNotes = DeliveryNotes;
            delivery.ReceiveProvinceID = IdOf(_provinceDic, Province);
            delivery.ReceiveProvinceName = Province;
            delivery.ReceiveDistrictID = IdOf(_districtDic, District);
            delivery.ReceiveDistrictName = District;
            delivery.ReceiveWardID = IdOf(_wardDic, Ward);
            delivery.ReceiveWardName = Ward;
            delivery.DetailAddress = Address;
            delivery.TotalReceipt = TotalReceipt;
            delivery.Picture = picture;
            delivery.SignPicture = signPicture;

            // isReturn chooses the return endpoint; the model sent is the same in both cases.
            var response = isReturn
                ? await App.Controller.PostCompletedDeliveryReturnAsync(delivery)
                : await App.Controller.PostCompletedDeliveryAsync(delivery);

            CommonHelper.HideLoadingPopup();
            if (response.IsError)
            {
                ErrorNotify(this, response.Message);
            }
            else
            {
                // Once an attempt is saved no signature file is needed, so every listed file that
                // exists is deleted, the current one included.
                DeleteImageSign(null);
                CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, GlobalParameter.SUCCESS_MESSAGE_STRING, page);
                // The page is popped only on success; on error it stays open with the form filled.
                await page.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Returns the stored file name, an empty string when there is no file, or null when the
        /// upload failed.
        /// </summary>
        private async Task<string> UploadImageAsync(string path)
        {
            // A missing file is not an error: the empty string is sent as the picture name.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return string.Empty;
            }

            // The whole file is read into memory and sent with the parcel and document numbers.
            var response = await App.Controller.PostImageDeliveryAsync(MailerId, DocumentId, File.ReadAllBytes(path));
            if (response.IsError)
            {
                ErrorNotify(this, response.Message);
                return null;
            }

            return response.Data;
        }

        /// <summary>
        /// Deletes the signature files except the one to keep.
        /// </summary>
        private void DeleteImageSign(string keepPath)
        {
            // ToList takes a snapshot because the loop removes items from lstImageSignPath; paths
            // whose file is already gone are skipped and stay in the list.
            foreach (var path in lstImageSignPath.Where(o => o != keepPath && File.Exists(o)).ToList())
            {
                File.Delete(path);
                lstImageSignPath.Remove(path);
            }
        }

        /// <summary>
        /// Called whenever the page disappears, also when a picker or the signature screen covers
        /// it, so the current photo and signature are kept for the save.
        /// </summary>
        public void Dispose()
        {
            // Cancelling ends a running GetAddress through its catch.
            if (_gpsCancel != null)
            {
                _gpsCancel.Cancel();
            }
            DeleteImageSign(ImageSignPath);
        }

        #endregion
    }
}
