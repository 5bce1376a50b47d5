/*
 * Backs the choice of a service and its prices. LoadServices fills two dictionaries from
 * App.Controller, both keyed by service name, one mapping to ServiceID and one to SellingPrice.
 * The extended list picker gets the names from GetDataExtendedList and returns a pick through
 * UpdateDataFromExtendedList, which sets Service, ServiceId and SellingPrice together. InformPrice
 * is never set by the load, only through its property. CreateService copies the current ID and
 * prices into a MailerServiceModel with formatted display texts, and nothing is preselected after
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;

namespace MiveRel.ViewModels
{
    public class AddServiceViewModel : BaseItemViewModel
    {
        public bool IsLoaded { get; set; }

        public List<string> Services
        {
            get
            {
                return _servicesDic.Keys.ToList();
            }
        }

        private string _service;
        public string Service
        {
            get
            {
                return _service;
            }
            set
            {
                SetProperty(ref _service, value);
            }
        }

        private string _serviceId;
        public string ServiceId
        {
            get
            {
                return _serviceId;
            }
            set
            {
                SetProperty(ref _serviceId, value);
            }
        }

        private decimal _sellingPrice;
        public decimal SellingPrice
        {
            get
            {
                return _sellingPrice;
            }
            set
            {
                SetProperty(ref _sellingPrice, value);
            }
        }

        private decimal _informPrice;
        public decimal InformPrice
        {
            get
            {
                return _informPrice;
            }
            set
            {
                SetProperty(ref _informPrice, value);
            }
        }

        /// <summary>
        /// Both dictionaries share the same keys, service names, and are filled in step.
        /// </summary>
        private Dictionary<string, string> _servicesDic = new Dictionary<string, string>();
        private Dictionary<string, decimal> _servicesSellingPriceDic = new Dictionary<string, decimal>();

       public AddServiceViewModel()
        {
        }

        public async Task LoadServices()
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");
            try
            {
                var ctrResult = await App.Controller.LoadServicesAsync();
                if (!ctrResult.IsError)
                {
                    List<ServiceCBX> providers = ctrResult.Data;


                    foreach (ServiceCBX service in providers)
                    {
                        // This Add runs first, so a duplicate name throws before its price entry
                        // is added and the two dictionaries keep identical keys; the catch reports
                        // it via ErrorNotify. Neither dictionary is cleared, so a second call
                        // repeats every name and fails on the first.
                        _servicesDic.Add(service.ServiceName, service.ServiceID);
                        _servicesSellingPriceDic.Add(service.ServiceName, service.SellingPrice);
                    }

                    IsLoaded = true;
                }
                else
                {
                    ErrorNotify(this, ctrResult.Message);
                }
            }
            catch (Exception e)
            {
                ErrorNotify(this, e.Message);
            }
   
        
            // Closed after success or a caught error alike.
            CommonHelper.HideLoadingPopup();
        }

        public ExtendedListData GetDataExtendedList(ExtendedList listType)
        {
            ExtendedListData result = new ExtendedListData();

            switch (listType)
            {
                case ExtendedList.SERVICES:
                    // Any other list type returns an ExtendedListData left at its defaults.
                    result.Data = Services;
                    result.Type = ExtendedType.SERVICE;
                    break;
                default:
                    break;
            }
            return result;
        }

        public void UpdateDataFromExtendedList(string data, ExtendedList listType)
        {
            switch (listType)
            {
                case ExtendedList.SERVICES:
                    Service = data;
                    // data must be a loaded service name; otherwise the indexer throws
                    // KeyNotFoundException after Service has already been changed.
                    ServiceId = _servicesDic[data];
                    SellingPrice = _servicesSellingPriceDic[data];

                    break;
                default:
                    break;
            }
        }


        public MailerServiceModel CreateService()
        {
            // Takes no input: ServiceId is null until a service is picked, and InformPrice is
            // whatever was last set through its property, 0 by default.
            MailerServiceModel item = new MailerServiceModel
            {
                ServiceID = ServiceId,
                SellingPrice = SellingPrice,
                InformPrice = InformPrice,
            };

            item.LText1 = ServiceId;
            // For example, a SellingPrice of 25000 gives 25,000 under comma grouping; N0 rounds
            // away decimals.
            item.LText2 = (SellingPrice).ToString("N0");
            item.LText3 = (InformPrice).ToString("N0");
            return item;
        }
    }
}
