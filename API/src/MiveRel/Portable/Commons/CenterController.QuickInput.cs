/*
 * Fetches lookup lists and paged quick-input records from a remote HTTP service, and posts new
 * quick-input records to it. Each method builds a full URL by appending a path constant from
 * GlobalParameter to GlobalParameter.HOST. Where the path takes arguments, string.Format fills
 * them in. Each method then awaits a fresh HttpRequestHelper that is typed to the expected payload
 * and returns its DataResponse unchanged. The methods share no state, and the province, post
 * office, district and ward queries each take the id of one parent record.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using API.Models;
using Newtonsoft.Json;

namespace MiveRel.Portable.Commons
{
    public partial class CenterController
    {
        public async Task<DataResponse<List<CountryCBX>>> GetCountries()
        {
            // A new helper is created on each call and typed so the response body is read as a
            // list of CountryCBX, so nothing is cached between calls.
            HttpRequestHelper<List<CountryCBX>> httpRequestHelper = new HttpRequestHelper<List<CountryCBX>>();
            var url = GlobalParameter.HOST + GlobalParameter.GET_COUNTRY_URL;
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }

        public async Task<DataResponse<List<ProvinceCBX>>> GetProvinceByCountryId(string countryId)
        {
            HttpRequestHelper<List<ProvinceCBX>> httpRequestHelper = new HttpRequestHelper<List<ProvinceCBX>>();
            // countryId goes into the template's format item exactly as given, with no escaping
            // applied.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_PROVINCE_URL, countryId);
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }

        public async Task<DataResponse<List<PostOfficeCBX>>> GetPostOfficeByProvinceId(string provinceId)
        {
            HttpRequestHelper<List<PostOfficeCBX>> httpRequestHelper = new HttpRequestHelper<List<PostOfficeCBX>>();
            // The same province id can be passed here and to GetDistrictByProvinceId; the two
            // calls differ only in the URL constant and the item type they read.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_POST_OFFICE_BY_PROVINCE_URL, provinceId);
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }


        public async Task<DataResponse<List<DistrictCBX>>> GetDistrictByProvinceId(string provinceId)
        {
            HttpRequestHelper<List<DistrictCBX>> httpRequestHelper = new HttpRequestHelper<List<DistrictCBX>>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_DISTRICT_URL, provinceId);
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }

        public async Task<DataResponse<List<WardCBX>>> GetWardByDistrictId(string districtId)
        {
            HttpRequestHelper<List<WardCBX>> httpRequestHelper = new HttpRequestHelper<List<WardCBX>>();
            // districtId fills the ward template the same way, so the URL is only as valid as the
            // id string passed in.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_WARD_URL, districtId);
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }

        public async Task<DataResponse<List<ProductTypeCBX>>> GetProduct_Types()
        {
            HttpRequestHelper<List<ProductTypeCBX>> httpRequestHelper = new HttpRequestHelper<List<ProductTypeCBX>>();
            var url = GlobalParameter.HOST + GlobalParameter.GET_PRODUCT_TYPES_URL;
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }

        public async Task<DataResponse<List<ValueListCBX>>> GetPRTypesSGAP()
        {
            HttpRequestHelper<List<ValueListCBX>> httpRequestHelper = new HttpRequestHelper<List<ValueListCBX>>();
            // GetPRTypesSGAP and GetProviderTracking both read ValueListCBX lists and differ only
            // in the URL constant.
            var url = GlobalParameter.HOST + GlobalParameter.GET_PR_TYPES_SGAP_URL;
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }

        public async Task<DataResponse<List<ValueListCBX>>> GetProviderTracking()
        {
            HttpRequestHelper<List<ValueListCBX>> httpRequestHelper = new HttpRequestHelper<List<ValueListCBX>>();
            var url = GlobalParameter.HOST + GlobalParameter.GET_PROVIDER_TRACKING_URL;
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }

        public async Task<DataResponse<List<ServiceCBX>>> GetServices()
        {
            HttpRequestHelper<List<ServiceCBX>> httpRequestHelper = new HttpRequestHelper<List<ServiceCBX>>();
            var url = GlobalParameter.HOST + GlobalParameter.GET_SERVICES_URL;
            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }

        public async Task<DataResponse<List<MailerCurrentModel>>> getAllQuickInput(DateTime fromDate,DateTime toDate, string customerid,string txtSearch,int pageIndex,int pageSize)
        {
            HttpRequestHelper<List<MailerCurrentModel>> httpRequestHelper = new HttpRequestHelper<List<MailerCurrentModel>>();
            // Only txtSearch passes through EscapeUrlValue; the dates, customer id and page
            // numbers are inserted as given. The dates are formatted with the current culture,
            // using whatever format items the template holds, so the query text can change with
            // the machine's culture settings.
            var url = GlobalParameter.HOST +string.Format(GlobalParameter.GET_ALL_QUICK_INPUT_URL, fromDate, toDate, customerid, EscapeUrlValue(txtSearch), pageIndex, pageSize);

            var rs = await httpRequestHelper.GetDataTranferAsync(url);
            return rs;
        }
        #region Add new quick input data
        public async Task<DataResponse<string>> AddQuickInput(API.Models.QuickInputModel dataObject)
        {
            HttpRequestHelper<string> httpRequestHelper = new HttpRequestHelper<string>();
            var url = GlobalParameter.HOST + GlobalParameter.POST_ADD_QUICK_INPUT_URL;
            // Newtonsoft's default settings serialize every public property of the model,
            // including those left null.
            var jsonstr = JsonConvert.SerializeObject(dataObject);
            // The JSON string is passed as the first argument and the URL second, and the server's
            // reply is read back as a plain string.
            var rs = await httpRequestHelper.PostDataTranferAsync(jsonstr, url);
            return rs;
        }
        #endregion
    }
}
