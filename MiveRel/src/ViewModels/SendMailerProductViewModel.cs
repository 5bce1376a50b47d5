/*
 * Backs a province and post office picker: it loads the provinces for a fixed country code into a
 * name-to-ID dictionary, and picking a province reloads that province's post offices into a second
 * dictionary. The views see only the dictionary keys, as string lists. A picked name comes back
 * through UpdateDataFromExtendedList, which sets Province or PostOffice. LoadProvinceService must
 * complete before a province is set, since the post office load looks the province name up to get
 * its ID. GetPostOfficeId maps the selected office name back to its ID.
 */
using API;
using API.Models;
using System.Linq;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiveRel.ViewModels
{
    public class SendMailerProductViewModel : BaseItemViewModel
    {
        /// <summary>
        /// Maps province name to ID. A repeated name makes Add throw; the catch reports it and
        /// keeps the entries added before it.
        /// </summary>
        private Dictionary<string, string> _provincesDic = new Dictionary<string, string>();
        private Dictionary<string, string> _postOfficesDic = new Dictionary<string, string>();
        /// <summary>
        /// True only after a successful province load; the post office load never sets it.
        /// </summary>
        public bool IsLoaded { get; set; }

        public List<string> ProvinceTypes
        {
            get { return _provincesDic.Keys.ToList(); }
        }
        public List<string> PostOffices
        {
            get { return _postOfficesDic.Keys.ToList(); }
        }

        private string _province;
        public string Province
        {
            get { return _province; }
            set
            {
                // set new value
                if (SetProperty(ref _province, value) &&
                     !string.IsNullOrEmpty(_province))
                {
                    // Runs only on a real, non-empty change. The reload is started without being
                    // awaited, so the setter returns before the offices arrive.
                    LoadPostOfficeService();
                }
            }
        }

        private string _postOffice;
        public string PostOffice
        {
            get { return _postOffice; }
            set
            {
                SetProperty(ref _postOffice, value);
            }
        }
        public async Task LoadProvinceService()
        {
            try
            {
                CommonHelper.ShowLoadingPopup("Đang tải...");
                var dataResponse = await App.Controller.LoadProvinceAsync("VN");
                if (!dataResponse.IsError)
                {
                    var data = dataResponse.Data;
                    foreach (var item in data)
                    {
                        _provincesDic.Add(item.ProvinceName, item.ProvinceID);
                    }
                    IsLoaded = true;
                }
                else
                {
                    ErrorNotify(this, dataResponse.Message);
                }
            }
            catch (Exception ex)
            {
                ErrorNotify(this, ex.Message);
            }
            finally
            {
                CommonHelper.HideLoadingPopup();
            }
        }

        public string GetPostOfficeId()
        {
            // Returns string.Empty when the selection is not a loaded office name, such as right
            // after a province change blanks PostOffice.
            if (PostOffice != null && _postOfficesDic.ContainsKey(PostOffice))
            {
                return _postOfficesDic[PostOffice];
            }

            return string.Empty;
        }
        public async Task LoadPostOfficeService()
        {
            try
            {
                CommonHelper.ShowLoadingPopup("Đang tải...");
                _postOfficesDic.Clear();
                // Through the property, so the screen drops the office of the previous province.
                this.PostOffice = string.Empty;
                // Throws KeyNotFoundException if Province is not a loaded name; the catch reports
                // it and the office list stays empty.
                var dataResponse = await App.Controller.LoadPostOfficeByProvinceAsync(_provincesDic[this.Province]);
                if (!dataResponse.IsError)
                {
                    var data = dataResponse.Data;
                    foreach (var item in data)
                    {
                        // Keys are office names, so two offices sharing a name make Add throw on
                        // the second one.
                        _postOfficesDic.Add(item.PostOfficeName, item.PostOfficeID);
                    }
                }
                else
                {
                    ErrorNotify(this, dataResponse.Message);
                }
            }
            catch (Exception ex)
            {
                ErrorNotify(this, ex.Message);
            }
            finally
            {
                CommonHelper.HideLoadingPopup();
            }
        }

        public ExtendedListData GetDataExtendedList(ExtendedList listType)
        {
            ExtendedListData result = new ExtendedListData();

            // Any other list type comes back with Data and Type at their defaults.
            switch (listType)
            {
                case ExtendedList.ProvinceType:
                    result.Data = ProvinceTypes;
                    result.Type = ExtendedType.PROVINCE_TYPE;
                    break;
                case ExtendedList.PostOfficeReceive:
                    result.Data = PostOffices;
                    result.Type = ExtendedType.POSTOFFICE_RECEIVE_TYPE;
                    break;
            }

            return result;
        }

        public void UpdateDataFromExtendedList(string data, ExtendedList listType)
        {
            // Setting Province here starts the post office reload; other list types are ignored.
            switch (listType)
            {
                case ExtendedList.ProvinceType:
                    Province = data;
                    break;
                case ExtendedList.PostOfficeReceive:
                    PostOffice = data;
                    break;
            }
        }
    }
}
