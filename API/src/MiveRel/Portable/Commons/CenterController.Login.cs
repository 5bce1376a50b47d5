/*
 * Wraps the server's HTTP endpoints for login, device registration, lookup lists, reports and
 * tracking. Each method builds a URL by prefixing an endpoint path from GlobalParameter with
 * GlobalParameter.HOST, sends it through a new HttpRequestHelper typed to the expected payload,
 * and returns that helper's DataResponse without inspecting it. The static UserLogin is shared by
 * every CenterController instance, and the customer-list call reads its post office id. The report
 * and tracking methods pass their arguments straight to other members of this partial class.
 */
using API.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveRel.Portable.Models;

namespace MiveRel.Portable.Commons
{
    public partial class CenterController
    {
        /// <summary>
        /// Static, so every instance and thread sees the same object. It starts as a new empty
        /// contract, so until other code fills or replaces it, GetCustomersListAsync formats its
        /// URL with whatever default CURRENT_POST_OFFICE_ID holds.
        /// </summary>
        public static LoginDataContract UserLogin = new LoginDataContract();
        public static String FunctionKey = "";

        /// <summary>
        /// The login model is serialized to JSON and posted as the request body, and the reply is
        /// read as a LoginDataContract. The result is not stored in UserLogin here, so any caller
        /// that needs the shared login state must assign it.
        /// </summary>
        public async Task<DataResponse<LoginDataContract>> PostLoginAsync(LoginModel dataObject)
        {
            HttpRequestHelper<LoginDataContract> request = new HttpRequestHelper<LoginDataContract>();
            var model = JsonConvert.SerializeObject(dataObject);
            var url = $"{GlobalParameter.HOST}{GlobalParameter.LOGIN_URL}";
            var result = await request.PostDataTranferAsync(model, url);
            return result;
        }

        public async Task<DataResponse<String>> PostDeviceRegisterIDAsync(String imei, String pushNotificationId)
        {
            HttpRequestHelper<String> request = new HttpRequestHelper<String>();
            // GET_REGISTER_ID_URL is a format string: {0} receives the IMEI and {1} the push
            // notification id. String.Format inserts both values as given, without URL encoding.
            var url = $"{GlobalParameter.HOST}{String.Format(GlobalParameter.GET_REGISTER_ID_URL, imei, pushNotificationId)}";
            DataResponse<String> dataTransfer = await request.GetDataTranferAsync(url);
            return dataTransfer;
        }

        public async Task<DataResponse<List<EmployeeCBX>>> GetDeliveryBoyAsync(string postOfficeId)
        {
            HttpRequestHelper<List<EmployeeCBX>> request = new HttpRequestHelper<List<EmployeeCBX>>();
            // The post office id fills placeholder {0} of the employee endpoint path.
            var url = $"{GlobalParameter.HOST}{String.Format(GlobalParameter.GET_EMPLOYEE_URL, postOfficeId)}";
            DataResponse<List<EmployeeCBX>> result = await request.GetDataTranferAsync(url);
            return result;
        }

        public async Task<DataResponse<List<Portable.Models.ServiceTypesDataContract>>> GetServiceTypesAsync()
        {
            HttpRequestHelper<List<Portable.Models.ServiceTypesDataContract>> request = new HttpRequestHelper<List<Portable.Models.ServiceTypesDataContract>>();
            var url = $"{GlobalParameter.HOST}{GlobalParameter.GET_SERVICE_TYPES_URL}";
            DataResponse<List<Portable.Models.ServiceTypesDataContract>> result = await request.GetDataTranferAsync(url);
            return result;
        }

        public async Task<DataResponse<List<MailerTypeDataContract>>> GetMailerTypesAsync()
        {
            HttpRequestHelper<List<MailerTypeDataContract>> request = new HttpRequestHelper<List<MailerTypeDataContract>>();
            var url = $"{GlobalParameter.HOST}{GlobalParameter.GET_MAILER_TYPES_URL}";
            DataResponse<List<MailerTypeDataContract>> result = await request.GetDataTranferAsync(url);
            return result;
        }

        public async Task<DataResponse<List<CustomerDataContract>>> GetCustomersListAsync()
        {
            HttpRequestHelper<List<CustomerDataContract>> request = new HttpRequestHelper<List<CustomerDataContract>>();
            var url = $"{GlobalParameter.HOST}{GlobalParameter.GET_CUSTOMER_URL}";
            // The post office id comes from the static UserLogin rather than from a parameter, so
            // the list returned follows whichever login state is current at call time.
            var urlFormmat = String.Format(url, UserLogin.CURRENT_POST_OFFICE_ID);
            DataResponse<List<CustomerDataContract>> result = await request.GetDataTranferAsync(urlFormmat);
            return result;
        }

        public async Task<DataResponse<List<PostOfficeDataContract>>> GetPostOfficeListAsync()
        {
            HttpRequestHelper<List<PostOfficeDataContract>> request = new HttpRequestHelper<List<PostOfficeDataContract>>();
            var url = $"{GlobalParameter.HOST}{GlobalParameter.GET_POST_OFFICE_URL}";
            DataResponse<List<PostOfficeDataContract>> result = await request.GetDataTranferAsync(url);
            return result;
        }

        public async Task<DataResponse<List<CountryCBX>>> GetCountrysListAsync()
        {
            HttpRequestHelper<List<CountryCBX>> request = new HttpRequestHelper<List<CountryCBX>>();
            var url = $"{GlobalParameter.HOST}{GlobalParameter.GET_COUNTRY_URL}";
            DataResponse<List<CountryCBX>> result = await request.GetDataTranferAsync(url);
            return result;
        }

        public async Task<DataResponse<List<ReportModel>>> GetReportModelMasterPreviewAsync(string reportName, string scope, string time, string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            // With the defaults, the request asks for page 0 with 30 rows and no search text.
            return await GetAllDbReportMasterPreview(reportName, scope, time, txtSearch, pageIndex, pageSize);
        }

        public async Task<DataResponse<List<ReportModel>>> GetReportModelDetailPreviewAsync(string reportName, string scope1, string scopevalue1, string scope2, string time, string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            return await GetAllDbReportdetailPreview(reportName, scope1, scopevalue1, scope2, time, txtSearch, pageIndex, pageSize);
        }

        /// <summary>
        /// Unlike the detail preview, this one adds a second scope value and returns
        /// ReportModelDetail items rather than ReportModel.
        /// </summary>
        public async Task<DataResponse<List<ReportModelDetail>>> GetReportModelDetailMailerPreviewAsync(string reportName, string scope1, string scopevalue1, string scope2, string scopevalue2, string time, string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            return await GetAllDbReportDetailMailerPreview(reportName, scope1, scopevalue1, scope2, scopevalue2, time, txtSearch, pageIndex, pageSize);
        }

        /// <summary>
        /// The tracking record is passed unchanged to AddTracking, and its response is returned as
        /// is.
        /// </summary>
        public async Task<DataResponse<string>> PostAddTrackingAsync(TrackingM data)
        {
            return await AddTracking(data);
        }

        /// <summary>
        /// The tracking record is passed unchanged to DelTracking, and its response is returned as
        /// is.
        /// </summary>
        public async Task<DataResponse<string>> PostDelTrackingAsync(TrackingM data)
        {
            return await DelTracking(data);
        }

        /// <summary>
        /// Tracking entries are selected by device id and are paged the same way as the report
        /// previews.
        /// </summary>
        public async Task<DataResponse<List<TrackingM>>> GetTrackingListPreviewAsync(string deviceid, string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            return await GetAllTrackingByDevice(deviceid, txtSearch, pageIndex, pageSize);
        }

        /// <summary>
        /// Despite its Async suffix, this method is synchronous: it calls GetDataTranfer and blocks
        /// the calling thread until the device check returns.
        /// </summary>
        public DataResponse<bool> CheckDeviceAsync(string deviceid)
        {
            HttpRequestHelper<bool> request = new HttpRequestHelper<bool>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_CHECK_REGISTER_DEVICE_URL, deviceid);
            var dataTransfer = request.GetDataTranfer(url);
            return dataTransfer;
        }
    }
}
