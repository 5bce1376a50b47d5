/*
 * Backs a quick mailer-entry form. Pickers show display names, and private dictionaries map each
 * name to its ID or record. LoadData fills those dictionaries from the controller and picks
 * defaults. Changing a priced field starts CaculatorPriceAsync, which sends a model to the server
 * and stores the priced result in CurrentQuickInputModel. Changing the province reloads districts,
 * and changing the district reloads wards, each before repricing. AddQuickInput then copies the
 * form fields onto that priced model, submits it and resets the form on success.
 */
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using MiveRel.Portable.Commons;
using Xamarin.Forms;
using System.Linq;
using MiveRel.Commons;
using System;
using MiveRel.Portable.Models;
using System.Threading.Tasks;
using API.Models;
using ZXing.Mobile;

namespace MiveRel.ViewModels
{
    public class QuickInputItemViewModel : BaseItemViewModel
    {
        /// <summary>
        /// When false, a change of PostOfficeReceive does not reload districts. The constructor
        /// that takes a QuickInputModel clears it, so restoring a saved province keeps the existing
        /// district state.
        /// </summary>
        private bool _isLoadCBX = true;
        /// <summary>
        /// Service types keyed by display name. ServiceType holds a key, and the record's
        /// IsCODService decides whether COD details and receiver data are required.
        /// </summary>
        private Dictionary<string, MiveRel.Portable.Models.ServiceTypesDataContract> _serviceTypesDic = new Dictionary<string, MiveRel.Portable.Models.ServiceTypesDataContract>();
        private Dictionary<string, string> _mailerTypesDic = new Dictionary<string, string>();
        /// <summary>
        /// Receiving provinces keyed by ProvinceName. The record's ProvinceID drives district
        /// loading and pricing.
        /// </summary>
        private Dictionary<string, ProvinceCBX> _postOfficeDic = new Dictionary<string, API.Models.ProvinceCBX>();
        /// <summary>
        /// Customers keyed by "ID + SPLIT_EMPLOYEE_CHARACTER + name", so two customers with the
        /// same name still get distinct keys.
        /// </summary>
        private Dictionary<string, CustomerDataContract> _customersDic = new Dictionary<string, MiveRel.Portable.Models.CustomerDataContract>();
        private Dictionary<string, string> _districtsDic = new Dictionary<string, string>();
        private Dictionary<string, string> _wardsDic = new Dictionary<string, string>();
        private Dictionary<string, string> _codTypeDic = new Dictionary<string, string>();
        /// <summary>
        /// Cash payment names mapped to IDs. It includes an empty-string entry meaning no cash
        /// payment.
        /// </summary>
        private Dictionary<string, string> _cashPaymentDic = new Dictionary<string, string>();

        /// <summary>
        /// Starts the collections empty and gives the numeric text fields the default decimal
        /// string, because CaculatorPriceAsync runs decimal.Parse on them.
        /// </summary>
        public QuickInputItemViewModel()
        {
            this.MailerCOD = new ObservableCollection<MailerCODDetailModel>();
            this.MailerService = new ObservableCollection<MailerServiceModel>();
            this.Weight
                    = this.Amount
                    = this.Lenght
                    = this.Width
                    = this.Height
                    = GlobalParameter.DECIMAL_DEFAULT_STRING;
            this._isCustomersLoaded = this._isPostOfficeLoaded = this._isMailerLoaded
                    = this._isServiceTypesLoaded = this._isCODTypesLoaded = this._isCashPaymentLoaded = false;
        }

        /// <summary>
        /// Rebuilds a form from a saved record. _isLoadCBX is cleared before PostOfficeReceive is
        /// set, so that assignment does not start a district reload. Setting Customer, ServiceType
        /// and MailerType still starts repricing through their setters.
        /// </summary>
        public QuickInputItemViewModel(QuickInputModel data)
        {
            this.MailerId = data.MailerID;
            this.Customer = data.CustomerID;
            this.Weight = data.Weight.ToString();
            this.ServiceType = data.ServiceTypeID;
            this.MailerType = data.MailerTypeID;
            this._isLoadCBX = false;
            this.PostOfficeReceive = data.POReceiveID;
        }
        
        /// <summary>
        /// Runs the six loaders without awaiting them, because each is async void. Each loader sets
        /// its own flag and calls CheckCompleteLoaded, which hides the loading popup once all six
        /// are done. _isLoaded stays false until then.
        /// </summary>
        public void LoadData()
        {
            if (!this._isLoaded)
            {
                CommonHelper.ShowLoadingPopup("Đang tải...");

                var user = (UserModel)CenterController.UserLogin;
                // The accepting post office comes from the logged-in user, not from a picker.
                this.PostOfficeAcceptId = user.CURRENT_POST_OFFICE_ID;

                this.LoadServiceTypes();
                this.LoadMailerTypes();
                this.LoadPostOffices();
                this.LoadCustomers();
                this.LoadCODTypes();
                this.LoadCashPayment();
            }
        }

        /// <summary>
        /// Fills MailerId from a scanned barcode. A cancelled scan or empty text leaves the current
        /// value unchanged.
        /// </summary>
        public async void Scan()
        {
            MobileBarcodeScanner scanning = new MobileBarcodeScanner();
            ZXing.Result result = await scanning.Scan();

            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                this.MailerId = result.Text;
            }
        }

        /// <summary>
        /// Submits the form and returns the submitted model, or null when busy, invalid or
        /// rejected. It works on CurrentQuickInputModel, the model left by the last successful
        /// pricing, so the server-priced amount and details are what get sent.
        /// </summary>
        public async Task<QuickInputModel> AddQuickInput(Page currentPage)
        {
            QuickInputModel quickInput = new QuickInputModel();
            // A second tap while a submit is pending returns null at once and does not touch the
            // popup.
            if (this.IsBusy)
            {
                return await Task.FromResult<QuickInputModel>(null);
            }

            this.IsBusy = true;
            CommonHelper.ShowLoadingPopup("Đang tải...");

            // On failure, ValidateAddQuickInput has already hidden the popup and cleared IsBusy,
            // so returning here leaves no stale state.
            if (!this.ValidateAddQuickInput(currentPage))
            {
                return await Task.FromResult<QuickInputModel>(null);
            }

            var newQuickInput = this.CurrentQuickInputModel;
            newQuickInput.MailerDescription = this.MailerDescription;
            newQuickInput.DetailAddress = this.Address;
            newQuickInput.MailerID = this.MailerId;
            newQuickInput.MailerCODDetail = this.MailerCOD.ToList();
            newQuickInput.MailerService = this.MailerService.ToList();
            newQuickInput.ReceiverName = this.ReceiverName;
            newQuickInput.ReceiverPhone = this.ReceiverPhone;
            string cashPaymentID = string.Empty;
            // The picker holds a name, so it is mapped to its ID. An empty selection sends an
            // empty ID.
            if (!string.IsNullOrEmpty(this.CashPayment))
            {
                cashPaymentID = this._cashPaymentDic[this.CashPayment];
            }
            newQuickInput.CashPaymentID = cashPaymentID;
            newQuickInput.CashPaymentAmt = this.CashPaymentAmount;

            var addQuickInputResponse = await App.Controller.AddNewQuickInputAsync(newQuickInput);

            if (!addQuickInputResponse.IsError)
            {
                var statusCode = addQuickInputResponse.Data;

                // Only a successful submit clears the form. After an error, the user's input stays
                // for a retry.
                this.ResetForm();
                
                quickInput = newQuickInput;
            }
            else
            {
                CommonHelper.ShowMessage(
                        GlobalParameter.ERROR_CAPTION_STRING, addQuickInputResponse.Message, currentPage);
                quickInput = null;
            }

            // Reached on both the success and error paths, so the popup is hidden and IsBusy
            // cleared either way.
            CommonHelper.HideLoadingPopup();
            this.IsBusy = false;

            return quickInput;
        }

        /// <summary>
        /// Delegates field validation to ValidateCenter, separately from the checks AddQuickInput
        /// runs before submitting.
        /// </summary>
        public async Task<ValidateResult> ValidateData()
        {
            ValidateResult validateResult = await ValidateCenter.ValidateQuickInputAsync(this);
            return validateResult;
        }

        /// <summary>
        /// Precondition: ServiceType must be a key of _serviceTypesDic, or the indexer throws
        /// KeyNotFoundException. Each failing rule hides the popup, shows a message and clears
        /// IsBusy, because AddQuickInput returns straight after.
        /// </summary>
        private bool ValidateAddQuickInput(Page currentPage)
        {
            bool isValid = true;
            var serviceTypeItem = this._serviceTypesDic[this.ServiceType];
            if (serviceTypeItem.IsCODService && !this.MailerCOD.Any())
            {
                CommonHelper.HideLoadingPopup();
                CommonHelper.ShowMessage(
                        GlobalParameter.ERROR_CAPTION_STRING, GlobalParameter.COD_REQUIRE_ERROR_STRING, currentPage);
                this.IsBusy = false;
                return false;
            }

            // A chosen cash payment type needs a nonzero amount. With no type chosen, the amount
            // is not checked.
            if (!string.IsNullOrEmpty(this.CashPayment) && this.CashPaymentAmount == 0)
            {
                CommonHelper.HideLoadingPopup();
                CommonHelper.ShowMessage(
                        GlobalParameter.ERROR_CAPTION_STRING, GlobalParameter.CASH_PAYMENT_AMOUNT_ERROR_STRING, currentPage);
                this.IsBusy = false;
                return false;
            }

            return isValid;
        }

        public ObservableCollection<MailerCODDetailModel> MailerCOD
        {
            get;
            set;
        }

        public ObservableCollection<MailerServiceModel> MailerService
        {
            get;
            set;
        }

        /// <summary>
        /// Guards AddQuickInput against reentry. It is set there, and cleared there or in
        /// ValidateAddQuickInput.
        /// </summary>
        public bool IsBusy
        {
            get;
            set;
        }

        private string _mailerId;
        public string MailerId
        {
            get { return this._mailerId; }
            set
            {
                this.SetProperty(ref this._mailerId, value);
            }
        }

        private string _postOfficeAcceptId;
        public string PostOfficeAcceptId
        {
            get { return this._postOfficeAcceptId; }
            set
            {
                this.SetProperty(ref this._postOfficeAcceptId, value);
            }
        }

        private string _serviceType;
        /// <summary>
        /// Holds a service type name. Every assignment reprices, even when the value is unchanged,
        /// because the SetProperty result is ignored. The price task is not awaited.
        /// </summary>
        public string ServiceType
        {
            get { return this._serviceType; }
            set
            {
                this.SetProperty(ref this._serviceType, value);
                this.CaculatorPriceAsync();
            }
        }

        private string _mailerType;
        public string MailerType
        {
            get { return this._mailerType; }
            set
            {
                this.SetProperty(ref this._mailerType, value);
                this.CaculatorPriceAsync();
            }
        }

        private string _customer;
        public string Customer
        {
            get { return this._customer; }
            set
            {
                this.SetProperty(ref this._customer, value);
                this.CaculatorPriceAsync();
            }
        }

        /// <summary>
        /// Holds a province name. Only a real change, with _isLoadCBX true, reloads districts and
        /// then reprices via LoadDistrictChanged.
        /// </summary>
        private string _postOfficeReceive;
        public string PostOfficeReceive
        {
            get { return this._postOfficeReceive; }
            set
            {
                if (this.SetProperty(ref this._postOfficeReceive, value))
                {
                    if (this._isLoadCBX)
                    {
                        this.LoadDistrictChanged();
                    }
                }
            }
        }

        private string _weight;
        /// <summary>
        /// Decimal text, parsed by CaculatorPriceAsync and the Check* methods. Non-numeric text
        /// makes decimal.Parse throw there.
        /// </summary>
        public string Weight
        {
            get { return this._weight; }
            set
            {
                this.SetProperty(ref this._weight, value);
            }
        }

        private string _amount;
        public string Amount
        {
            get { return this._amount; }
            set
            {
                this.SetProperty(ref this._amount, value);
            }
        }

        private string _lenght;
        public string Lenght
        {
            get { return this._lenght; }
            set
            {
                this.SetProperty(ref this._lenght, value);
            }
        }

        private string _height;
        public string Height
        {
            get { return this._height; }
            set
            {
                this.SetProperty(ref this._height, value);
            }
        }

        private string _width;
        public string Width
        {
            get { return this._width; }
            set
            {
                this.SetProperty(ref this._width, value);
            }
        }

        private string _district;
        /// <summary>
        /// A real change loads the wards for the new district and then reprices. An empty value
        /// loads nothing but still reprices.
        /// </summary>
        public string District
        {
            get { return this._district; }
            set
            {
                if (this.SetProperty(ref this._district, value))
                {
                    this.LoadWardChanged();
                }
            }
        }

        private string _ward;
        /// <summary>
        /// Holds a ward name. Like ServiceType, every assignment reprices.
        /// </summary>
        public string Ward
        {
            get { return this._ward; }
            set
            {
                this.SetProperty(ref this._ward, value);
                this.CaculatorPriceAsync();
            }
        }

        private string _address;
        public string Address
        {
            get { return this._address; }
            set
            {
                this.SetProperty(ref this._address, value);
            }
        }

        private string _mailerDescription;
        public string MailerDescription
        {
            get { return this._mailerDescription; }
            set
            {
                this.SetProperty(ref this._mailerDescription, value);
            }
        }

        /// <summary>
        /// Builds a fresh list of names on each read. Adding to the returned list does not change
        /// the dictionary or the picker source.
        /// </summary>
        public List<string> ServiceTypes
        {
            get
            {
                return this._serviceTypesDic.Keys.ToList();
            }
        }

        public List<string> MailerTypes
        {
            get
            {
                return this._mailerTypesDic.Keys.ToList();
            }
        }

        public List<string> PostOfficesReceive
        {
            get
            {
                return this._postOfficeDic.Keys.ToList();
            }
        }

        public List<string> Customers
        {
            get
            {
                return this._customersDic.Keys.ToList();
            }
        }

        public List<string> Districts
        {
            get
            {
                return this._districtsDic.Keys.ToList();
            }
        }

        public List<string> Wards
        {
            get
            {
                return this._wardsDic.Keys.ToList();
            }
        }

        private string _codType;
        public string CODType
        {
            get { return this._codType; }
            set
            {
                this.SetProperty(ref this._codType, value);
            }
        }

        private string _cashPayment;
        /// <summary>
        /// Holds a cash payment name, which is a key of _cashPaymentDic. An empty string means
        /// none.
        /// </summary>
        public string CashPayment
        {
            get { return this._cashPayment; }
            set
            {
                this.SetProperty(ref this._cashPayment, value);
            }
        }

        private decimal _cashPaymentAmount;
        public decimal CashPaymentAmount
        {
            get { return this._cashPaymentAmount; }
            set
            {
                this.SetProperty(ref this._cashPaymentAmount, value);
            }
        }

        public List<string> CODTypes
        {
            get
            {
                return this._codTypeDic.Keys.ToList();
            }
        }

        public List<string> CashPayments
        {
            get
            {
                return this._cashPaymentDic.Keys.ToList();
            }
        }

        private int _mailerCODHeight;
        /// <summary>
        /// Bound list height, kept at MailerCOD.Count × LIST_ITEM_HEIGHT. For example, 3 COD lines
        /// give 3 × LIST_ITEM_HEIGHT.
        /// </summary>
        public int MailerCODHeight
        {
            get { return this._mailerCODHeight; }
            set
            {
                this.SetProperty(ref this._mailerCODHeight, value);
            }
        }

        private int _mailerServiceHeight;
        public int MailerServiceHeight
        {
            get { return this._mailerServiceHeight; }
            set
            {
                this.SetProperty(ref this._mailerServiceHeight, value);
            }
        }

        private string _receiverName;
        public string ReceiverName
        {
            get { return this._receiverName; }
            set
            {
                this.SetProperty(ref this._receiverName, value);
            }
        }

        private string _receiverPhone;
        public string ReceiverPhone
        {
            get { return this._receiverPhone; }
            set
            {
                this.SetProperty(ref this._receiverPhone, value);
            }
        }

        /// <summary>
        /// Set by CaculatorPriceAsync to the server-priced model, and set to null when pricing
        /// fails or district or ward is not chosen. AddQuickInput builds its request on it.
        /// </summary>
        public QuickInputModel CurrentQuickInputModel;
        /// <summary>
        /// The Weight text parsed after the last successful pricing.
        /// </summary>
        public decimal CurrentWeight;

        /// <summary>
        /// Sent as Weight in the price request, while the Weight text is sent as RealWeight.
        /// ResetForm sets it to 0.
        /// </summary>
        public decimal WeightTotal
        {
            get;
            set;
        }

        /// <summary>
        /// True only once all six loaders below have set their flags. Recomputed by
        /// CheckCompleteLoaded.
        /// </summary>
        private bool _isLoaded;

        private bool _isServiceTypesLoaded;
        private bool _isMailerLoaded;
        private bool _isPostOfficeLoaded;
        private bool _isCustomersLoaded;
        private bool _isCODTypesLoaded;
        private bool _isCashPaymentLoaded;

        /// <summary>
        /// Asks the server for a new mailer number and puts it in MailerId. On error the message
        /// goes to ErrorNotify and MailerId is unchanged.
        /// </summary>
        public async void GenerateMailerNo()
        {
            var generateResponse = await App.Controller.GenerateMailerNoAsync();
            if (!generateResponse.IsError)
            {
                this.MailerId = generateResponse.Data;
            }
            else
            {
                this.ErrorNotify(this, generateResponse.Message);
            }
        }

        /// <summary>
        /// Fills service types keyed by name, so a duplicate name makes Dictionary.Add throw. It
        /// then selects the user's DEFAULT_SERVICE_TYPE if that ID exists, otherwise the first
        /// name, or null when the list is empty. The selection triggers repricing.
        /// </summary>
        private async void LoadServiceTypes()
        {
            var serviceTypeResponse = await App.Controller.LoadServiceTypesAsync();
            var serviceTypeData = serviceTypeResponse.Data;

            foreach (var item in serviceTypeData)
            {
                this._serviceTypesDic.Add(item.ServiceTypeName, item);
            }

            if (this._serviceTypesDic.Values.Any(o => o.ServiceTypeID == ((UserModel)CenterController.UserLogin).DEFAULT_SERVICE_TYPE))
            {
                // The Any check above guarantees a match, so FirstOrDefault never yields the
                // default pair here.
                this.ServiceType = this._serviceTypesDic.Where(o => o.Value.ServiceTypeID == ((UserModel)CenterController.UserLogin).DEFAULT_SERVICE_TYPE).FirstOrDefault().Key;
            }
            else
            {
                this.ServiceType = this.ServiceTypes.FirstOrDefault();
            }
            
            this._isServiceTypesLoaded = true;
            this.CheckCompleteLoaded();
        }

        /// <summary>
        /// Same pattern as LoadServiceTypes, but it checks the user's DEFAULT_MAILER_TYPE against
        /// the stored IDs with ContainsValue.
        /// </summary>
        private async void LoadMailerTypes()
        {
            var mailerTypesResponse = await App.Controller.LoadMailerTypesAsync();
            var mailerTypesData = mailerTypesResponse.Data;
            foreach (var item in mailerTypesData)
            {
                this._mailerTypesDic.Add(item.MailerTypeName, item.MailerTypeID);
                this.MailerTypes.Add(item.MailerTypeName);
            }

            if (!this._mailerTypesDic.ContainsValue(((UserModel)CenterController.UserLogin).DEFAULT_MAILER_TYPE))
            {
                this.MailerType = this.MailerTypes.FirstOrDefault();
            }
            else
            {
                this.MailerType = this._mailerTypesDic.Where(o => o.Value == ((UserModel)CenterController.UserLogin).DEFAULT_MAILER_TYPE).FirstOrDefault().Key;
            }
            this._isMailerLoaded = true;
            this.CheckCompleteLoaded();
        }
        
        /// <summary>
        /// Fills COD types keyed by name and selects the first one. No user default is consulted.
        /// </summary>
        private async void LoadCODTypes()
        {
            var codTypeResponse = await App.Controller.LoadCODTypeAsync();
            var codTypeData = codTypeResponse.Data;
            foreach (var item in codTypeData)
            {
                this._codTypeDic.Add(item.Name, item.ID);
            }

            this.CODType = this.CODTypes.FirstOrDefault();
            this._isCODTypesLoaded = true;
            this.CheckCompleteLoaded();
        }

        /// <summary>
        /// The blank entry lets an empty CashPayment selection map to an empty ID in AddQuickInput.
        /// Adding it a second time would throw on the duplicate key.
        /// </summary>
        private async void LoadCashPayment()
        {
            var cashPaymentResponse = await App.Controller.LoadCashPaymentAsync();
            var cashPaymentData = cashPaymentResponse.Data;
            this._cashPaymentDic.Add("", "");
            foreach (var item in cashPaymentData)
            {
                this._cashPaymentDic.Add(item.Name, item.ID);
            }
            this._isCashPaymentLoaded = true;
            this.CheckCompleteLoaded();
        }

        /// <summary>
        /// Loads provinces for the country code "VN" and keys them by name. Resetting
        /// PostOfficeReceive to empty makes the user choose a destination; with _isLoadCBX true and
        /// a real change, this also starts a repricing.
        /// </summary>
        private async void LoadPostOffices()
        {
            var postOfficesResponse = await App.Controller.LoadProvinceAsync("VN");
            var postOfficeData = postOfficesResponse.Data;

            foreach (var item in postOfficeData)
            {
                this._postOfficeDic.Add(item.ProvinceName, item);
            }
            this.PostOfficeReceive = string.Empty;  // Vi tri mac dinh ban dau cua CBX
            this._isPostOfficeLoaded = true;
            this.CheckCompleteLoaded();
        }

        /// <summary>
        /// Customer keys combine ID and name, and the stored record supplies CustomerID and
        /// ProvinceID to pricing.
        /// </summary>
        private async void LoadCustomers()
        {
            var customersResponse = await App.Controller.LoadCustomersAsync();
            var customersData = customersResponse.Data;

            foreach (var item in customersData)
            {
                this._customersDic.Add(
                        string.Format("{0}{1}{2}", item.CustomerID, GlobalParameter.SPLIT_EMPLOYEE_CHARACTER, item.CustomerName)
                        , item);
            }
            this._isCustomersLoaded = true;
            this.CheckCompleteLoaded();
        }

        /// <summary>
        /// Loads districts for the selected province. It does nothing but hide the popup when
        /// PostOfficeReceive is not a province name.
        /// </summary>
        public async Task LoadDistrict()
        {
            if (this._postOfficeDic.ContainsKey(this.PostOfficeReceive))
            {
                var provinceID = this._postOfficeDic[this.PostOfficeReceive].ProvinceID;
                CommonHelper.ShowLoadingPopup("Đang tải...");

                var districtResponse = await App.Controller.LoadDistrictAsync(provinceID);
                var districtData = districtResponse.Data;

                this._districtsDic.Clear();
                foreach (var item in districtData)
                {
                    // The indexer, unlike Add, lets a repeated district name overwrite the earlier
                    // ID instead of throwing.
                    this._districtsDic[item.DistrictName] = item.DistrictID;
                }

                // The old district and ward belong to another province, so both are cleared.
                // Clearing District also triggers its own ward reload and repricing.
                this.District = string.Empty;
                this.Ward = string.Empty;
                this._wardsDic.Clear();
            }

            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Loads wards for the selected district. An empty District skips everything, including
        /// hiding the popup.
        /// </summary>
        public async Task LoadWard()
        {
            if (!string.IsNullOrEmpty(this.District))
            {
                if (this._districtsDic.ContainsKey(this.District))
                {
                    var districtID = this._districtsDic[this.District];
                    CommonHelper.ShowLoadingPopup("Đang tải...");

                    var wardResponse = await App.Controller.LoadWardAsync(districtID);
                    var wardData = wardResponse.Data;

                    this._wardsDic.Clear();
                    foreach (var item in wardData)
                    {
                        this._wardsDic[item.WardName] = item.WardID;
                    }

                    // The previous ward belongs to another district, so it is cleared, and that
                    // assignment triggers repricing.
                    this.Ward = string.Empty;
                }

                CommonHelper.HideLoadingPopup();
            }
        }

        /// <summary>
        /// Called by each loader as it finishes, in any order. The popup shown by LoadData is
        /// hidden only by the call that finds all six flags set.
        /// </summary>
        private void CheckCompleteLoaded()
        {
            this._isLoaded = this._isServiceTypesLoaded && this._isMailerLoaded && this._isPostOfficeLoaded && this._isCustomersLoaded && this._isCODTypesLoaded && this._isCashPaymentLoaded;
            if (this._isLoaded)
            { 
                CommonHelper.HideLoadingPopup();
            }
        }

        /// <summary>
        /// Clears the per-mailer fields after a submit. Service type, mailer type, customer,
        /// province and COD type stay selected for the next entry. Clearing Ward and District goes
        /// through their setters and so also starts repricing.
        /// </summary>
        private void ResetForm()
        {
			this.WeightTotal = 0;
            this.Weight
                    = this.Lenght
                    = this.Width
                    = this.Height
                    = this.Amount
                    = GlobalParameter.DECIMAL_DEFAULT_STRING;
            this.MailerId = string.Empty;
            this.Ward = string.Empty;
            this.District = string.Empty;
            this.Address = string.Empty;
            this.MailerDescription = string.Empty;
            this.MailerService.Clear();
            this.MailerCOD.Clear();
            this.MailerCODHeight = 0;
            this.MailerServiceHeight = 0;
            this.ReceiverName = string.Empty;
            this.ReceiverPhone = string.Empty;
            this.CashPayment = string.Empty;
            this.CashPaymentAmount = 0;
        }

        /// <summary>
        /// Awaits the ward load before pricing, so the price uses the new ward list.
        /// </summary>
        private async void LoadWardChanged()
        {
            await this.LoadWard();
            await this.CaculatorPriceAsync();
        }

        /// <summary>
        /// An empty province skips the district load, but pricing still runs.
        /// </summary>
        private async void LoadDistrictChanged()
        {
            if (!string.IsNullOrEmpty(this.PostOfficeReceive))
            {
                await this.LoadDistrict();
            }
            
            await this.CaculatorPriceAsync();
        }

        /// <summary>
        /// Precondition: Lenght, Width, Height and Weight must hold decimal text, or decimal.Parse
        /// throws. Every other picker value must also be a key of its dictionary, or the indexer
        /// throws KeyNotFoundException; a district or ward that is not one gives no price.
        /// </summary>
        public async Task CaculatorPriceAsync()
        {
            string Lenght = this.Lenght;
            string Width = this.Width;
            string Height = this.Height;
            string Weight = this.Weight;

            decimal long_ = decimal.Parse(Lenght);
            decimal heigth = decimal.Parse(Height);
            decimal wide = decimal.Parse(Width);
            decimal realweight = decimal.Parse(Weight);

            // A weight of 0 skips pricing entirely and leaves CurrentQuickInputModel as it was.
            if (realweight != 0)
            {
                var postModel = new QuickInputModel();
                // These lookups throw KeyNotFoundException if a picker value is not a key, for
                // example a null or empty ServiceType.
                string serviceTypeID = this._serviceTypesDic[this.ServiceType].ServiceTypeID;
                string mailerTypeID = this._mailerTypesDic[this.MailerType];
                string senderID = this._customersDic[this.Customer].CustomerID;
                string codTypeID = this._codTypeDic[this.CODType];
                string senderProvinceID = this._customersDic[this.Customer].ProvinceID;
                decimal weight = this.WeightTotal;
                string mailerID = this.MailerId;
                string receiveProvinceID = this._postOfficeDic[this.PostOfficeReceive].ProvinceID;
                // A new province or district clears District and Ward; until they are chosen
                // again there is no price.
                string districtID, wardID;
                if (!this._districtsDic.TryGetValue(this.District ?? string.Empty, out districtID) || !this._wardsDic.TryGetValue(this.Ward ?? string.Empty, out wardID))
                {
                    this.CurrentQuickInputModel = null;
                    return;
                }

                var quickInputModel = new QuickInputModel
                {
                    AcceptDate = DateTime.Now,
                    CustomerID = senderID,
                    MailerID = mailerID,
                    MailerTypeID = mailerTypeID,
                    PostOfficeAcceptID = ((UserModel)CenterController.UserLogin).CURRENT_POST_OFFICE_ID,
                    ServiceTypeID = serviceTypeID,
                    Weight = weight,
                    UserID = ((UserModel)CenterController.UserLogin).UserId,
                    Long = long_,
                    Large = wide,
                    Height = heigth,
                    SenderProvinceID = senderProvinceID,
                    ReceiveProvinceID = receiveProvinceID,
                    ReceiveDistrictID = districtID,
                    ReceiveWardID = wardID,
                    RealWeight = realweight,
                    DetailAddress = this.Address,
                    MailerDescription = this.MailerDescription,
                    CODType = codTypeID
                };

                this.CurrentQuickInputModel = quickInputModel;
                // The current COD and extra-service lists go with the request, so the server
                // prices them too.
                this.CurrentQuickInputModel.MailerCODDetail = this.MailerCOD.ToList();
                this.CurrentQuickInputModel.MailerService = this.MailerService.ToList();

                var postPriceResponse = await App.Controller.CaculatePriceAsync(this.CurrentQuickInputModel);
                if (!postPriceResponse.IsError)
                {
                    var tmpQuickInputModel = postPriceResponse.Data;

                    // "N0" formats with no decimals and with group separators from the current
                    // culture. For example, 25000 becomes "25,000" under en-US.
                    this.Amount = tmpQuickInputModel.Amount.ToString("N0");
                    this.CurrentWeight = decimal.Parse(this.Weight);

                    // The server's COD and service lists replace the local ones, so items added
                    // locally show as the server returns them.
                    this.MailerCOD.Clear();
                    foreach (var item in postPriceResponse.Data.MailerCODDetail)
                    {
                        this.MailerCOD.Add(item);
                    }
                    this.MailerCODHeight = (this.MailerCOD.Count * GlobalParameter.LIST_ITEM_HEIGHT);

                    this.MailerService.Clear();
                    foreach (var item in postPriceResponse.Data.MailerService)
                    {
                        this.MailerService.Add(item);
                    }
                    this.MailerServiceHeight = (this.MailerService.Count * GlobalParameter.LIST_ITEM_HEIGHT);

                    // The server's model, not the request, is what AddQuickInput later submits.
                    this.CurrentQuickInputModel = postPriceResponse.Data;
                }
                else
                {
                    this.CurrentQuickInputModel = null;
                }
            }
        }

        /// <summary>
        /// Pairs the names for a picker with their ExtendedType. An unlisted kind returns an
        /// ExtendedListData with its fields unset.
        /// </summary>
        public ExtendedListData GetDataExtendedList(ExtendedList listType)
        {
            ExtendedListData result = new ExtendedListData();
            switch (listType)
            {
                case ExtendedList.SERVICE_TYPE:
                    result.Data = this.ServiceTypes;
                    result.Type = ExtendedType.SERVICE_TYPE;
                    break;
                case ExtendedList.MAILER_TYPE:
                    result.Data = this.MailerTypes;
                    result.Type = ExtendedType.MAILER_TYPE;
                    break;
                case ExtendedList.CUSTOMER:
                    result.Data = this.Customers;
                    result.Type = ExtendedType.CUSTOMER_TYPE;
                    break;
                case ExtendedList.POSTOFFICE_RECEIVE:
                    result.Data = this.PostOfficesReceive;
                    result.Type = ExtendedType.POSTOFFICE_RECEIVE_TYPE;
                    break;
                case ExtendedList.DISTRICT:
                    result.Data = this.Districts;
                    result.Type = ExtendedType.DISTRICT_TYPE;
                    break;
                case ExtendedList.WARD:
                    result.Data = this.Wards;
                    result.Type = ExtendedType.WARD_TYPE;
                    break;
                case ExtendedList.COD_TYPE:
                    result.Data = this.CODTypes;
                    result.Type = ExtendedType.COD_TYPE;
                    break;
                case ExtendedList.CASH_PAYMENT_TYPE:
                    result.Data = this.CashPayments;
                    result.Type = ExtendedType.CASH_PAYMENT_TYPE;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes a picked name back through the matching property setter, which starts any reload
        /// or repricing that setter does.
        /// </summary>
        public void UpdateDataFromExtendedList(string data, ExtendedList listType)
        {
            switch (listType)
            {
                case ExtendedList.SERVICE_TYPE:
                    this.ServiceType = data;
                    break;
                case ExtendedList.MAILER_TYPE:
                    this.MailerType = data;
                    break;
                case ExtendedList.CUSTOMER:
                    this.Customer = data;
                    break;
                case ExtendedList.POSTOFFICE_RECEIVE:
                    this.PostOfficeReceive = data;
                    break;
                case ExtendedList.DISTRICT:
                    this.District = data;
                    break;
                case ExtendedList.WARD:
                    this.Ward = data;
                    break;
                case ExtendedList.COD_TYPE:
                    this.CODType = data;
                    break;
                case ExtendedList.CASH_PAYMENT_TYPE:
                    this.CashPayment = data;
                    // Clearing the cash payment type also zeroes the amount, so the form does not
                    // keep an amount with no type.
                    if (string.IsNullOrEmpty(data))
                    {
                        this.CashPaymentAmount = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a COD line, updates the bound height and starts repricing without awaiting it. The
        /// repricing then replaces MailerCOD with the server's list.
        /// </summary>
        public void AddMailerCOD(MailerCODDetailModel cod)
        {
            this.MailerCOD.Add(cod);

            this.MailerCODHeight = (this.MailerCOD.Count * GlobalParameter.LIST_ITEM_HEIGHT);

            this.CaculatorPriceAsync();
        }

        public void AddService(MailerServiceModel service)
        {
            this.MailerService.Add(service);

            this.MailerServiceHeight = (this.MailerService.Count * GlobalParameter.LIST_ITEM_HEIGHT);

            this.CaculatorPriceAsync();
        }

        /// <summary>
        /// Removing an item not in the list leaves the count and height the same, but repricing
        /// still runs.
        /// </summary>
        public void RemoveMailerCOD(MailerCODDetailModel cod)
        {
            this.MailerCOD.Remove(cod);

            this.MailerCODHeight = (this.MailerCOD.Count * GlobalParameter.LIST_ITEM_HEIGHT);

            this.CaculatorPriceAsync();
        }

        public void RemoveMailerService(MailerServiceModel service)
        {
            this.MailerService.Remove(service);

            this.MailerServiceHeight = (this.MailerService.Count * GlobalParameter.LIST_ITEM_HEIGHT);

            this.CaculatorPriceAsync();
        }

        /// <summary>
        /// Checks, in order, service type, mailer type, customer, province, district, ward and a
        /// nonzero weight. The first missing one is reported through ErrorNotify and returns false.
        /// Non-numeric Weight makes decimal.Parse throw.
        /// </summary>
        public bool CheckIsAddService()
        {
            if (string.IsNullOrEmpty(this.ServiceType))
            {
                ErrorNotify(this, "Vui lòng chọn loại dịch vụ!");
                return false;
            }

            if (string.IsNullOrEmpty(this.MailerType))
            {
                ErrorNotify(this, "Vui lòng chọn loại bưu phẩm!");
                return false;
            }

            if (string.IsNullOrEmpty(this.Customer))
            {
                ErrorNotify(this, "Vui lòng chọn khách hàng!");
                return false;
            }

            if (string.IsNullOrEmpty(this.PostOfficeReceive))
            {
                ErrorNotify(this, "Vui lòng chọn nơi đến!");
                return false;
            }

            if (string.IsNullOrEmpty(this.District))
            {
                ErrorNotify(this, "Vui lòng chọn quận/huyện!");
                return false;
            }

            if (string.IsNullOrEmpty(this.Ward))
            {
                ErrorNotify(this, "Vui lòng chọn xã phường!");
                return false;
            }

            if (string.IsNullOrEmpty(this.Weight) || decimal.Parse(this.Weight) == 0)
            {
                ErrorNotify(this, "Vui lòng nhập trọng lượng thực!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires receiver name and phone only when the selected service type is a COD service.
        /// No service type, or a non-COD one, passes. A ServiceType that is not a key throws in the
        /// indexer.
        /// </summary>
        public bool CheckIsCODService()
        {
            bool isValid = true;

            if (!string.IsNullOrEmpty(this.ServiceType))
            {
                var serviceTypeItem = this._serviceTypesDic[this.ServiceType];
                if (serviceTypeItem != null && serviceTypeItem.IsCODService)
                {
                    if (string.IsNullOrEmpty(this.ReceiverName))
                    {
                        ErrorNotify(this, "Vui lòng nhập tên người nhận!");
                        isValid = false;
                        return isValid;
                    }

                    if (string.IsNullOrEmpty(this.ReceiverPhone))
                    {
                        ErrorNotify(this, "Vui lòng nhập số điện thoại người nhận!");
                        isValid = false;
                        return isValid;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Same checks as CheckIsAddService minus service type and mailer type. Customer and the
        /// destination fields are still needed for pricing.
        /// </summary>
        public bool CheckIsAddCOD()
        {
            if (string.IsNullOrEmpty(this.Customer))
            {
                ErrorNotify(this, "Vui lòng chọn khách hàng!");
                return false;
            }

            if (string.IsNullOrEmpty(this.PostOfficeReceive))
            {
                ErrorNotify(this, "Vui lòng chọn nơi đến!");
                return false;
            }

            if (string.IsNullOrEmpty(this.District))
            {
                ErrorNotify(this, "Vui lòng chọn quận/huyện!");
                return false;
            }

            if (string.IsNullOrEmpty(this.Ward))
            {
                ErrorNotify(this, "Vui lòng chọn xã phường!");
                return false;
            }

            if (string.IsNullOrEmpty(this.Weight) || decimal.Parse(this.Weight) == 0)
            {
                ErrorNotify(this, "Vui lòng nhập trọng lượng thực!");
                return false;
            }

            return true;
        }
    }
}
