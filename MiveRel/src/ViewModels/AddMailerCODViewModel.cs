/*
 * Holds the product-type choice for a COD line. LoadProductTypeService fills a name-to-ID
 * dictionary from App.Controller and preselects the first name. The extended list picker reads the
 * names through GetDataExtendedList and writes the pick back through UpdateDataFromExtendedList.
 * CreateCOD turns the chosen name plus the entered quantity, value and content into a
 * MailerCODDetailModel with display texts. The dictionary is the shared state, so CreateCOD works
 * only after a successful load and with a ProductType that is one of its keys.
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
    public class AddMailerCODViewModel : BaseItemViewModel
    {
        public bool IsLoaded { get; set; }

        public List<string> ProductTypes
        {
            get
            {
                // Dictionary key order, rebuilt as a new list on each get.
                return _productTypesDic.Keys.ToList();
            }
        }

        private string _productType;
        public string ProductType
        {
            get
            {
                return _productType;
            }
            set
            {
                SetProperty(ref _productType, value);
            }
        }

        private Dictionary<string, string> _productTypesDic = new Dictionary<string, string>();
     

        public AddMailerCODViewModel()
        {
        }

        public async Task LoadProductTypeService()
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");
            try
            {
                var ctrResult = await App.Controller.LoadProductTypesAsync();
                if (!ctrResult.IsError)
                {
                    List<ProductTypeCBX> productTypes = ctrResult.Data;


                    foreach (ProductTypeCBX productType in productTypes)
                    {
                        // Names are keys, so a name repeated in the result, or already added by an
                        // earlier call, makes Add throw; the catch reports it through ErrorNotify
                        // and IsLoaded is not set by that call.
                        _productTypesDic.Add(productType.ProductTypeName, productType.ProductTypeID);

                    }
                    if (productTypes.Any())
                    {
                        ProductType = productTypes.First().ProductTypeName;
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


            // Runs after both success and a caught failure, so the popup opened above is closed
            // either way.
            CommonHelper.HideLoadingPopup();
        }

        public ExtendedListData GetDataExtendedList(ExtendedList listType)
        {
            ExtendedListData result = new ExtendedListData();

            switch (listType)
            {
                case ExtendedList.PRODUCT_TYPES:
                    // Any other list type returns an ExtendedListData left at its defaults.
                    result.Data = ProductTypes;
                    result.Type = ExtendedType.PRODUCT_TYPE;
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
                case ExtendedList.PRODUCT_TYPES:
                    // Stores the name only; its ID is looked up later in CreateCOD.
                    ProductType = data;
                    break;
                default:
                    break;
            }
        }


        public MailerCODDetailModel CreateCOD(int quantity, decimal declearValue, string content)
        {
            // Throws if ProductType is null or not a loaded name, since the ID comes from the
            // dictionary indexer.
            MailerCODDetailModel item = new MailerCODDetailModel
            {
                Contents = content,
                ProductTypeID = _productTypesDic[ProductType],
                DeclareValueAdjust = declearValue,
                Quantity = quantity
            };

            // For example, ID P1 and name Goods give "P1 - Goods".
            item.LText1 = string.Format("{0} - {1}", item.ProductTypeID, ProductType);
            item.LText2 = content;
            // N0 uses the current culture with no decimals: 1500000 shows as 1,500,000 under comma
            // grouping, and 1234.6 rounds to 1,235.
            item.RText1 = declearValue.ToString("N0");
            item.RText2 = quantity.ToString();
            


            return item;
        }
    }
}
