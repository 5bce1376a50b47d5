/*
 * Edits an accepted parcel. LoadData starts one shared load of the picker lists, and GetMailerEdit
 * waits for it, then fetches the parcel by MailerId and fills the form and its four row lists.
 * Picker choices go through UpdateDataFromExtendedList, which writes the name to the form and the
 * id into _mailer.Mailer, then for most lists calls CaculatorPriceAsync. Repricing copies the
 * typed fields and rows into _mailer, posts it, and replaces _mailer and the rows with the
 * server's answer. UpdateMailer saves _mailer the same way without repricing, and ResetForm drops
 * the parcel so that picker choices and saving are refused until another one loads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms;
using ZXing.Mobile;

namespace MiveRel.ViewModels
{
    /// <summary>
    /// Edit form of an accepted parcel: its services, COD, forwarding and price. The pickers work
    /// as in QuickInputItemViewModel; a choice is written into the loaded MailerModel at once.
    /// </summary>
    public class MailerManagementItemViewModel : BaseItemViewModel
    {
        #region Fields

        /// <summary>
        /// Each list maps the name shown in the picker to the id sent to the server.
        /// </summary>
        private Dictionary<string, string> _serviceTypesDic = new Dictionary<string, string>();
        private Dictionary<string, string> _mailerTypesDic = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by id, separator and name; the value is the whole customer, so one choice can set
        /// both the sender id and the sender's province.
        /// </summary>
        private Dictionary<string, CustomerDataContract> _customersDic = new Dictionary<string, CustomerDataContract>();
        private Dictionary<string, string> _employeesDic = new Dictionary<string, string>();
        /// <summary>
        /// Filled with provinces; PostOfficeReceive shows one of them and its id becomes the
        /// receiving province.
        /// </summary>
        private Dictionary<string, string> _postOfficeDic = new Dictionary<string, string>();
        private Dictionary<string, string> _districtsDic = new Dictionary<string, string>();
        private Dictionary<string, string> _wardsDic = new Dictionary<string, string>();
        private Dictionary<string, string> _cashPaymentDic = new Dictionary<string, string>();

        /// <summary>
        /// The parcel being edited, as the server last returned it; null until one is loaded.
        /// </summary>
        private MailerModel _mailer;

        /// <summary>
        /// The picker lists load once; the page asks for them again on every appearance, and a
        /// failed load is tried again then.
        /// </summary>
        private Task _loadTask;
        /// <summary>
        /// Set when LoadListsAsync finishes; true only if every list loaded.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Kept in step with the parcel's real weight: set on load and after each repricing, and
        /// zeroed on reset.
        /// </summary>
        public decimal CurrentWeight;

        #endregion

        #region Constructor

        public MailerManagementItemViewModel()
        {
            MailerService = new ObservableCollection<MailerServiceModel>();
            MailerCOD = new ObservableCollection<MailerCODModel>();
            MailerCODDetail = new ObservableCollection<MailerCODDetailModel>();
            MailerForward = new ObservableCollection<MailerForwardModel>();
            // Each height property depends on its list's Count, so any add, remove or clear raises
            // it for the bound list view.
            MailerService.CollectionChanged += (s, e) => NotifyPropertyChanged(nameof(MailerServiceHeight));
            MailerCOD.CollectionChanged += (s, e) => NotifyPropertyChanged(nameof(MailerCODHeight));
            MailerCODDetail.CollectionChanged += (s, e) => NotifyPropertyChanged(nameof(MailerCODDetailHeight));
            MailerForward.CollectionChanged += (s, e) => NotifyPropertyChanged(nameof(MailerForwardHeight));
            // Runs after the handlers are attached, so its clears raise the height notices; it
            // also leaves the form enabled.
            ResetForm();
        }

        #endregion

        #region Binding

        public ObservableCollection<MailerServiceModel> MailerService { get; set; }
        public ObservableCollection<MailerCODModel> MailerCOD { get; set; }
        public ObservableCollection<MailerCODDetailModel> MailerCODDetail { get; set; }
        public ObservableCollection<MailerForwardModel> MailerForward { get; set; }

        public int MailerServiceHeight
        {
            // Rows times a fixed row height: 3 services give 3 × LIST_ITEM_HEIGHT, and an empty
            // list gives 0.
            get { return MailerService.Count * GlobalParameter.LIST_ITEM_HEIGHT; }
        }

        public int MailerCODHeight
        {
            get { return MailerCOD.Count * GlobalParameter.LIST_ITEM_HEIGHT; }
        }

        public int MailerCODDetailHeight
        {
            get { return MailerCODDetail.Count * GlobalParameter.LIST_ITEM_HEIGHT; }
        }

        public int MailerForwardHeight
        {
            get { return MailerForward.Count * GlobalParameter.LIST_ITEM_HEIGHT; }
        }

        private string _mailerId;
        public string MailerId
        {
            get { return _mailerId; }
            set { SetProperty(ref _mailerId, value); }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        private string _serviceType;
        public string ServiceType
        {
            get { return _serviceType; }
            set { SetProperty(ref _serviceType, value); }
        }

        private string _mailerType;
        public string MailerType
        {
            get { return _mailerType; }
            set { SetProperty(ref _mailerType, value); }
        }

        private string _customer;
        public string Customer
        {
            get { return _customer; }
            set { SetProperty(ref _customer, value); }
        }

        private string _employee;
        public string Employee
        {
            get { return _employee; }
            set { SetProperty(ref _employee, value); }
        }

        private string _postOfficeReceive;
        public string PostOfficeReceive
        {
            get { return _postOfficeReceive; }
            set { SetProperty(ref _postOfficeReceive, value); }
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

        private string _cashPayment;
        public string CashPayment
        {
            get { return _cashPayment; }
            set { SetProperty(ref _cashPayment, value); }
        }

        private decimal _cashPaymentAmount;
        public decimal CashPaymentAmount
        {
            get { return _cashPaymentAmount; }
            set { SetProperty(ref _cashPaymentAmount, value); }
        }

        private string _receiverName;
        public string ReceiverName
        {
            get { return _receiverName; }
            set { SetProperty(ref _receiverName, value); }
        }

        private string _receiverPhone;
        public string ReceiverPhone
        {
            get { return _receiverPhone; }
            set { SetProperty(ref _receiverPhone, value); }
        }

        private string _address;
        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }

        private string _mailerDescription;
        public string MailerDescription
        {
            get { return _mailerDescription; }
            set { SetProperty(ref _mailerDescription, value); }
        }

        private string _weight;
        public string Weight
        {
            get { return _weight; }
            set { SetProperty(ref _weight, value); }
        }

        private string _lenght;
        public string Lenght
        {
            get { return _lenght; }
            set { SetProperty(ref _lenght, value); }
        }

        private string _width;
        public string Width
        {
            get { return _width; }
            set { SetProperty(ref _width, value); }
        }

        private string _height;
        public string Height
        {
            get { return _height; }
            set { SetProperty(ref _height, value); }
        }

        private string _amount;
        public string Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value); }
        }

        #endregion

        #region Load

        public void LoadData()
        {
            // A load starts only if none has run yet or the last one ended without all the lists;
            // while one is running, callers await the same task, so the lists are never fetched
            // twice at once. After a success this does nothing.
            if (_loadTask == null || (_loadTask.IsCompleted && !_isLoaded))
            {
                _loadTask = LoadListsAsync();
            }
        }

        /// <summary>
        /// Loads the picker lists one after the other.
        /// </summary>
        private async Task LoadListsAsync()
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");

            // The employee list is for the logged-in user's current post office, so a logged-in
            // user is required here.
            var user = (UserModel)CenterController.UserLogin;
            // && short-circuits: the lists load one by one, and the first Fill that returns false
            // skips the rest, leaving _isLoaded false so the next LoadData starts again from the
            // first list.
            _isLoaded = Fill(await App.Controller.LoadServiceTypesAsync(), _serviceTypesDic, o => o.ServiceTypeName, o => o.ServiceTypeID)
                && Fill(await App.Controller.LoadMailerTypesAsync(), _mailerTypesDic, o => o.MailerTypeName, o => o.MailerTypeID)
                && Fill(await App.Controller.LoadCustomersAsync(), _customersDic,
                        o => string.Format("{0}{1}{2}", o.CustomerID, GlobalParameter.SPLIT_EMPLOYEE_CHARACTER, o.CustomerName), o => o)
                && Fill(await App.Controller.LoadEmployeeAsync(user.CURRENT_POST_OFFICE_ID), _employeesDic,
                        o => string.Format("{0}-{1}", o.EmployeeID, o.EmployeeName), o => o.EmployeeID)
                && Fill(await App.Controller.LoadProvinceAsync("VN"), _postOfficeDic, o => o.ProvinceName, o => o.ProvinceID)
                && Fill(await App.Controller.LoadCashPaymentAsync(), _cashPaymentDic, o => o.Name, o => o.ID);

            CommonHelper.HideLoadingPopup();
        }

        private async Task LoadDistrictsAsync(string provinceId)
        {
            // Both lists are emptied here, while callers clear the district and ward names
            // themselves; an empty province id leaves the lists empty.
            _districtsDic.Clear();
            _wardsDic.Clear();
            if (!string.IsNullOrEmpty(provinceId))
            {
                Fill(await App.Controller.LoadDistrictAsync(provinceId), _districtsDic, o => o.DistrictName, o => o.DistrictID);
            }
        }

        private async Task LoadWardsAsync(string districtId)
        {
            _wardsDic.Clear();
            if (!string.IsNullOrEmpty(districtId))
            {
                Fill(await App.Controller.LoadWardAsync(districtId), _wardsDic, o => o.WardName, o => o.WardID);
            }
        }

        /// <summary>
        /// Loads the parcel whose number is in MailerId into the form.
        /// </summary>
        public async void GetMailerEdit()
        {
            if (string.IsNullOrEmpty(MailerId))
            {
                ErrorNotify(this, GlobalParameter.MAILER_NO_NULL_MESSAGE_STRING);
                return;
            }

            // The picker lists must be in place first, since every id of the parcel is turned into
            // a shown name through them.
            LoadData();
            await _loadTask;

            CommonHelper.ShowLoadingPopup("Đang tải...");
            var response = await App.Controller.GetMailerForEdit(MailerId);
            // Any failed part leaves the earlier parcel and form unchanged; a null message falls
            // back to the not-found text.
            if (response.IsError || response.Data == null || response.Data.Mailer == null)
            {
                CommonHelper.HideLoadingPopup();
                ErrorNotify(this, response.Message ?? GlobalParameter.CAN_NOT_FIND_DATA_ERROR_STRING);
                return;
            }

            // _mailer keeps the whole answer, rows included, and it is the object that is later
            // edited, repriced and saved.
            _mailer = response.Data;
            var mailer = _mailer.Mailer;
            ServiceType = NameOf(_serviceTypesDic, mailer.ServiceTypeID);
            MailerType = NameOf(_mailerTypesDic, mailer.MailerTypeID);
            // Customers are matched on the CustomerID inside the value, not on the key; when none
            // matches, FirstOrDefault gives a default pair whose Key is null, and that is shown as
            // empty.
            Customer = _customersDic.FirstOrDefault(o => o.Value.CustomerID == mailer.SenderID).Key ?? string.Empty;
            Employee = NameOf(_employeesDic, mailer.EmployeeID);
            PostOfficeReceive = NameOf(_postOfficeDic, mailer.ReceiveProvinceID);
            // The district list loads before the district name is looked up, and the ward list
            // before the ward name.
            await LoadDistrictsAsync(mailer.ReceiveProvinceID);
            District = NameOf(_districtsDic, mailer.ReceiveDistrictID);
            await LoadWardsAsync(mailer.ReceiveDistrictID);
            Ward = NameOf(_wardsDic, mailer.ReceiveWardID);
            CashPayment = NameOf(_cashPaymentDic, mailer.CashPaymentID);
            CashPaymentAmount = mailer.CashPaymentAmt;
            ReceiverName = mailer.ReceiverName;
            ReceiverPhone = mailer.ReceiverPhone;
            Address = mailer.DetailAddress;
            MailerDescription = mailer.MailerDescription;
            // Numbers are shown in the current culture, and UpdateMailerModel parses them back
            // with that same culture.
            Weight = mailer.RealWeight.ToString();
            Lenght = mailer.Long.ToString();
            Width = mailer.Large.ToString();
            Height = mailer.Height.ToString();
            CurrentWeight = mailer.RealWeight;
            ShowPrice(_mailer);

            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Shows the price and the rows of a priced or loaded parcel.
        /// </summary>
        private void ShowPrice(MailerModel model)
        {
            // N0 rounds to whole units with group separators in the current culture; under an
            // English culture 125000 shows as "125,000".
            Amount = model.Mailer.Amount.ToString("N0");
            Replace(MailerService, model.MailerService);
            Replace(MailerCOD, model.MailerCOD);
            Replace(MailerCODDetail, model.MailerCODDetail);
            Replace(MailerForward, model.MailerForward);
        }

        private static void Replace<T>(ObservableCollection<T> target, List<T> source)
        {
            // A null source simply empties the target; every Clear and Add fires
            // CollectionChanged, so the height properties follow.
            target.Clear();
            foreach (var item in source ?? new List<T>())
            {
                target.Add(item);
            }
        }

        /// <summary>
        /// Empties the form so that another parcel can be entered.
        /// </summary>
        public void ResetForm()
        {
            // The picker lists stay loaded; only the district and ward lists, which depend on a
            // parcel's province, are emptied.
            _mailer = null;
            MailerId = ServiceType = MailerType = Customer = Employee = PostOfficeReceive = District = Ward = CashPayment
                    = ReceiverName = ReceiverPhone = Address = MailerDescription = string.Empty;
            // DECIMAL_DEFAULT_STRING fills the number fields so that they do not start empty.
            Weight = Lenght = Width = Height = Amount = GlobalParameter.DECIMAL_DEFAULT_STRING;
            CashPaymentAmount = 0;
            CurrentWeight = 0;
            MailerService.Clear();
            MailerCOD.Clear();
            MailerCODDetail.Clear();
            MailerForward.Clear();
            _districtsDic.Clear();
            _wardsDic.Clear();
            IsEnabled = true;
        }

        public async void Scan()
        {
            MobileBarcodeScanner scanning = new MobileBarcodeScanner();
            // A null result or empty text leaves the form as it was; otherwise the scanned text
            // becomes the parcel number, and the parcel is loaded without being awaited.
            ZXing.Result result = await scanning.Scan();

            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                MailerId = result.Text;
                GetMailerEdit();
            }
        }

        #endregion

        #region Pickers

        public async Task<ExtendedListData> GetDataExtendedList(ExtendedList listType)
        {
            // Waits for the shared list load; if an earlier load failed, opening a picker retries
            // it.
            LoadData();
            await _loadTask;

            var result = new ExtendedListData();
            switch (listType)
            {
                case ExtendedList.ServiceType:
                    result.Data = _serviceTypesDic.Keys.ToList();
                    result.Type = ExtendedType.SERVICE_TYPE;
                    break;
                case ExtendedList.MailerType:
                    result.Data = _mailerTypesDic.Keys.ToList();
                    result.Type = ExtendedType.MAILER_TYPE;
                    break;
                case ExtendedList.Customer:
                    result.Data = _customersDic.Keys.ToList();
                    result.Type = ExtendedType.CUSTOMER_TYPE;
                    break;
                case ExtendedList.Employee:
                    result.Data = _employeesDic.Keys.ToList();
                    result.Type = ExtendedType.EMPLOYEE_TYPE;
                    break;
                case ExtendedList.PostOffice:
                    result.Data = _postOfficeDic.Keys.ToList();
                    result.Type = ExtendedType.POSTOFFICE_RECEIVE_TYPE;
                    break;
                case ExtendedList.District:
                    // Empty until a province is chosen or a parcel is loaded.
                    result.Data = _districtsDic.Keys.ToList();
                    result.Type = ExtendedType.DISTRICT_TYPE;
                    break;
                case ExtendedList.Ward:
                    result.Data = _wardsDic.Keys.ToList();
                    result.Type = ExtendedType.WARD_TYPE;
                    break;
                case ExtendedList.CashPayment:
                    // A blank first entry lets the cash payment be removed.
                    result.Data = new List<string> { string.Empty }.Concat(_cashPaymentDic.Keys).ToList();
                    result.Type = ExtendedType.CASH_PAYMENT_TYPE;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes the choice into the parcel; a choice that changes the price reprices it.
        /// </summary>
        public async void UpdateDataFromExtendedList(string data, ExtendedList listType)
        {
            // Choices are refused before a parcel is loaded, since each one is written into
            // _mailer at once.
            if (_mailer == null)
            {
                ErrorNotify(this, GlobalParameter.MAILER_NO_NULL_MESSAGE_STRING);
                return;
            }

            var mailer = _mailer.Mailer;
            switch (listType)
            {
                case ExtendedList.ServiceType:
                    ServiceType = data;
                    mailer.ServiceTypeID = IdOf(_serviceTypesDic, data);
                    break;
                case ExtendedList.MailerType:
                    MailerType = data;
                    mailer.MailerTypeID = IdOf(_mailerTypesDic, data);
                    break;
                case ExtendedList.Customer:
                    Customer = data;
                    // The key must be one of those that GetDataExtendedList handed out; the
                    // customer also sets the sender's province.
                    mailer.SenderID = _customersDic[data].CustomerID;
                    mailer.SenderProvinceID = _customersDic[data].ProvinceID;
                    break;
                case ExtendedList.Employee:
                    Employee = data;
                    mailer.EmployeeID = IdOf(_employeesDic, data);
                    // return instead of break skips the repricing at the end; the cash payment
                    // case does the same.
                    return;
                case ExtendedList.PostOffice:
                    // A new province invalidates the district and ward, so their names and ids are
                    // cleared before the district list reloads and the parcel is repriced.
                    PostOfficeReceive = mailer.ReceiveProvinceName = data;
                    mailer.ReceiveProvinceID = IdOf(_postOfficeDic, data);
                    District = Ward = mailer.ReceiveDistrictID = mailer.ReceiveWardID = string.Empty;
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                    await LoadDistrictsAsync(mailer.ReceiveProvinceID);
                    CommonHelper.HideLoadingPopup();
                    break;
                case ExtendedList.District:
                    District = mailer.ReceiveDistrictName = data;
                    mailer.ReceiveDistrictID = IdOf(_districtsDic, data);
                    Ward = mailer.ReceiveWardID = string.Empty;
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                    await LoadWardsAsync(mailer.ReceiveDistrictID);
                    CommonHelper.HideLoadingPopup();
                    break;
                case ExtendedList.Ward:
                    Ward = mailer.ReceiveWardName = data;
                    mailer.ReceiveWardID = IdOf(_wardsDic, data);
                    break;
                case ExtendedList.CashPayment:
                    CashPayment = data;
                    mailer.CashPaymentID = IdOf(_cashPaymentDic, data);
                    // The blank entry from GetDataExtendedList also sets the amount to zero.
                    if (string.IsNullOrEmpty(data))
                    {
                        CashPaymentAmount = 0;
                    }
                    return;
            }

            // Reached only by the cases that end in break.
            await CaculatorPriceAsync();
        }

        #endregion

        #region Services, COD, forwarding

        /// <summary>
        /// Both add checks require nothing more than a loaded parcel.
        /// </summary>
        public bool CheckIsAddService()
        {
            return CheckIsLoaded();
        }

        public bool CheckIsAddCOD()
        {
            return CheckIsLoaded();
        }

        private bool CheckIsLoaded()
        {
            if (_mailer == null)
            {
                ErrorNotify(this, GlobalParameter.MAILER_NO_NULL_MESSAGE_STRING);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The page reprices after adding a service or a COD row.
        /// </summary>
        public void AddService(MailerServiceModel service)
        {
            // The row is tied to the current parcel number; the price is not updated here.
            service.MailerID = MailerId;
            MailerService.Add(service);
        }

        public void AddMailerCODDetail(MailerCODDetailModel cod)
        {
            cod.MailerID = MailerId;
            MailerCODDetail.Add(cod);
        }

        /// <summary>
        /// The page passes the tapped row; only that row is removed, then the parcel is repriced.
        /// </summary>
        public async void DeleteMailerService(MailerServiceModel service)
        {
            // Remove drops the first row equal to the one given; if none is equal, the parcel is
            // still repriced.
            MailerService.Remove(service);
            await CaculatorPriceAsync();
        }

        public async void DeleteMailerCOD(MailerCODModel cod)
        {
            MailerCOD.Remove(cod);
            await CaculatorPriceAsync();
        }

        public async void DeleteMailerForward(MailerForwardModel forward)
        {
            MailerForward.Remove(forward);
            await CaculatorPriceAsync();
        }

        public async void RemoveMailerDetailCOD(MailerCODDetailModel cod)
        {
            MailerCODDetail.Remove(cod);
            await CaculatorPriceAsync();
        }

        #endregion

        #region Price, save

        /// <summary>
        /// Copies the typed values and the rows into the parcel; false when a size or the weight
        /// is not a number or the weight is zero.
        /// </summary>
        private bool UpdateMailerModel()
        {
            decimal weight, lenght, width, height;
            // Parsed with the current culture. The sizes may be 0 but the weight may not: a weight
            // of "2" with sizes of "0" passes, while "0" fails, and so does text that is not a
            // number. On failure nothing is written to _mailer.
            if (!decimal.TryParse(Weight, out weight) || weight == 0 || !decimal.TryParse(Lenght, out lenght)
                || !decimal.TryParse(Width, out width) || !decimal.TryParse(Height, out height))
            {
                ErrorNotify(this, GlobalParameter.REQUIRE_SIZE_WEIGHT_STRING);
                return false;
            }

            // Only called with _mailer set, since CaculatorPriceAsync and UpdateMailer check that
            // first.
            var mailer = _mailer.Mailer;
            mailer.RealWeight = weight;
            mailer.Long = lenght;
            mailer.Large = width;
            mailer.Height = height;
            mailer.ReceiverName = ReceiverName;
            mailer.ReceiverPhone = ReceiverPhone;
            mailer.DetailAddress = Address;
            mailer.MailerDescription = MailerDescription;
            mailer.CashPaymentAmt = CashPaymentAmount;
            // ToList copies the rows into new lists, so later edits to the bound collections do
            // not reach _mailer until the next call.
            _mailer.MailerService = MailerService.ToList();
            _mailer.MailerCOD = MailerCOD.ToList();
            _mailer.MailerCODDetail = MailerCODDetail.ToList();
            _mailer.MailerForward = MailerForward.ToList();
            return true;
        }

        /// <summary>
        /// Reprices the parcel on the server; nothing happens before a parcel is loaded.
        /// </summary>
        public async Task CaculatorPriceAsync()
        {
            // A failed parse has already been reported, and nothing is posted.
            if (_mailer == null || !UpdateMailerModel())
            {
                return;
            }

            var response = await App.Controller.MailerCaculatePriceAsync(_mailer);
            // On failure the form's values stay in _mailer from UpdateMailerModel, while the shown
            // price and rows remain the old ones.
            if (response.IsError || response.Data == null || response.Data.Mailer == null)
            {
                ErrorNotify(this, GlobalParameter.FAILED_CACULATOR_PRICE_STRING);
                return;
            }

            // The server's model replaces the local one, so its rows and amount are what the next
            // edit builds on.
            _mailer = response.Data;
            CurrentWeight = _mailer.Mailer.RealWeight;
            ShowPrice(_mailer);
        }

        public async void UpdateMailer(Page page)
        {
            // Saved as typed, with no price call first, so the shown price may predate the last
            // typed change.
            if (!CheckIsLoaded() || !UpdateMailerModel())
            {
                return;
            }

            CommonHelper.ShowLoadingPopup("Đang tải...");
            var response = await App.Controller.UpdateMailerAsync(_mailer);
            CommonHelper.HideLoadingPopup();

            if (response.IsError)
            {
                ErrorNotify(this, response.Message);
            }
            else
            {
                CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, GlobalParameter.SUCCESS_MESSAGE_STRING, page);
            }
        }

        #endregion
    }
}
