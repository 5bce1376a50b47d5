/*
 * Gives callers one async method per server task of a mail-delivery client. These tasks are
 * logging in, registering for push notifications, loading lookup lists (staff, regions, services,
 * customers), entering and pricing mailers, sending and receiving mailer batches, and browsing or
 * importing current mailers. Each public method wraps another method of the same partial class,
 * and the regions group them by task. No state passes between the wrappers, so they can be called
 * in any order. The only shared state is the static DeviceId.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using MiveRel.Portable.Models;
using API.Models;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace MiveRel.Portable.Commons
{
    public partial class CenterController
    {
        /// <summary>
        /// Static, so a single value is shared by every CenterController instance. It stays null
        /// until something assigns it.
        /// </summary>
        public static string DeviceId;

        #region Log in

        /// <summary>
        /// Every member of this partial class only awaits the method that implements it and returns
        /// its DataResponse unchanged. Exceptions from that method reach the caller as they are, and
        /// no retry or mapping happens here.
        /// </summary>
        public async Task<DataResponse<LoginDataContract>> LoginAsync(LoginModel dataObject)
        {
            return await PostLoginAsync(dataObject);
        }

        /// <summary>
        /// The imei and push id are forwarded exactly as given. Empty or null values are left to
        /// PostDeviceRegisterIDAsync to handle.
        /// </summary>
        public async Task<DataResponse<string>> RegisterPushNotificationAsync(string imei, string pushNotificationId)
        {
            return await PostDeviceRegisterIDAsync(imei, pushNotificationId);
        }

        #endregion

        #region Load staff
        /// <summary>
        /// The post office id goes straight to GetDeliveryBoyAsync, so the staff list is whatever
        /// that method returns for that office.
        /// </summary>
        public async Task<DataResponse<List<EmployeeCBX>>> LoadEmployeeAsync(string postOfficeId)
        {
            return await GetDeliveryBoyAsync(postOfficeId);
        }
        #endregion

        #region Quick Input

        public async Task<DataResponse<List<ServiceTypesDataContract>>> LoadServiceTypesAsync()
        {
            return await GetServiceTypesAsync();
        }

        public async Task<DataResponse<List<MailerTypeDataContract>>> LoadMailerTypesAsync()
        {
            return await GetMailerTypesAsync();
        }

        public async Task<DataResponse<List<CustomerDataContract>>> LoadCustomersAsync()
        {
            return await GetCustomersListAsync();
        }

        public async Task<DataResponse<List<PostOfficeDataContract>>> LoadPostOfficeAsync()
        {
            return await GetPostOfficeListAsync();
        }

        public async Task<DataResponse<List<CountryCBX>>> LoadCountryAsync()
        {
            return await GetCountrysListAsync();
        }

        /// <summary>
        /// With no argument, countryId defaults to "VN", so LoadProvinceAsync() asks for the
        /// provinces under that country id.
        /// </summary>
        public async Task<DataResponse<List<ProvinceCBX>>> LoadProvinceAsync(string countryId = "VN")
        {
            return await GetProvinceByCountryId(countryId);
        }

        public async Task<DataResponse<List<PostOfficeCBX>>> LoadPostOfficeByProvinceAsync(string provinceId)
        {
            return await GetPostOfficeByProvinceId(provinceId);
        }

        /// <summary>
        /// Province, district and ward loaders form a chain. An id picked from one result is the
        /// parent id for the next call: a province id here, then a district id from this result
        /// passed to LoadWardAsync.
        /// </summary>
        public async Task<DataResponse<List<DistrictCBX>>> LoadDistrictAsync(string provinceId)
        {
            return await GetDistrictByProvinceId(provinceId);
        }

        public async Task<DataResponse<List<WardCBX>>> LoadWardAsync(string districtId)
        {
            return await GetWardByDistrictId(districtId);
        }

        public async Task<DataResponse<List<ProductTypeCBX>>> LoadProductTypesAsync()
        {
            return await GetProduct_Types();
        }


        public async Task<DataResponse<List<ValueListCBX>>> LoadPRTypesSGAPAsync()
        {
            return await GetPRTypesSGAP();
        }

        public async Task<DataResponse<List<ValueListCBX>>> LoadProviderTrackingAsync()
        {
            return await GetProviderTracking();
        }

        public async Task<DataResponse<List<ServiceCBX>>> LoadServicesAsync()
        {
            return await GetServices();
        }

        public async Task<DataResponse<string>> AddNewQuickInputAsync(QuickInputModel dataObject)
        {
            return await AddQuickInput(dataObject);
        }

        /// <summary>
        /// Defaults are an empty customer filter, empty search text, pageIndex 0 and pageSize 30.
        /// All six values reach getAllQuickInput unchanged and in the same order, so a call with
        /// only the two dates uses exactly those defaults.
        /// </summary>
        public async Task<DataResponse<List<MailerCurrentModel>>> GetAllQuickInputViewAsync(DateTime fromDate, DateTime toDate, string customerid = "", string txtSearch = "", int pageIndex = 0, int pageSize = 30)
        {
            return await getAllQuickInput(fromDate, toDate, customerid, txtSearch, pageIndex, pageSize);
        }

        /// <summary>
        /// Takes the same parameters and defaults as GetAllQuickInputViewAsync but calls
        /// GetAcceptMailerCurrentAsync.
        /// </summary>
        public async Task<DataResponse<List<MailerCurrentModel>>> GetAllAcceptMailerAsync(DateTime fromDate, DateTime toDate, string customerid = "", string txtSearch = "", int pageIndex = 0, int pageSize = 30)
        {
            return await GetAcceptMailerCurrentAsync(fromDate, toDate, customerid, txtSearch, pageIndex, pageSize);
        }


        /// <summary>
        /// The response carries a QuickInputModel, so the caller reads the priced model from the
        /// response data rather than from the object it passed in.
        /// </summary>
        public async Task<DataResponse<QuickInputModel>> CaculatePriceAsync(QuickInputModel dataObject)
        {
            return await CaculatePriceTo(dataObject);
        }

        public async Task<DataResponse<MailerModel>> MailerCaculatePriceAsync(MailerModel dataObject)
        {
            return await CaculateMailerTo(dataObject);
        }

        /// <summary>
        /// Asks the server for a new mailer number. Nothing here caches or reuses earlier numbers.
        /// </summary>
        public async Task<DataResponse<string>> GenerateMailerNoAsync()
        {
            return await GetGenerateMailerNo();
        }


        #endregion

        #region Delivery Mailer

        /// <summary>
        /// Both dates are forwarded as given; nothing here checks that fromDate comes before
        /// toDate.
        /// </summary>
        public async Task<DataResponse<MailerCODRemainingCount>> GetRemainingCODReceiptCountAsync(DateTime fromDate, DateTime toDate)
        {
            return await GetMailerCODRemainingCount(fromDate, toDate);
        }

        #endregion

        #region Send Mailer

        /// <summary>
        /// The whole list goes out in a single call, and an empty list is forwarded as it is.
        /// </summary>
        public async Task<DataResponse<string>> SendMailerToTTKTAsync(List<SendMTModel> dataObject)
        {
            return await UpLoadOffLineDataSend(dataObject);
        }

        public async Task<DataResponse<string>> SendMailerToProvinceAsync(List<SendMTModel> dataObject, string postOfficeId)
        {
            // Unlike the TTKT send, this also passes the target post office id alongside the list.
            return await UpLoadOffLineDataSendMTTo(dataObject, postOfficeId);
        }

        #endregion

        #region Receive Mailer

        //receive and delivery
        public async Task<DataResponse<string>> ReceiveMailerAndDeliveryToProvinceAsync(List<ReceiveMTModel> dataObject, string employeeId)
        {
            // The argument order flips here: this wrapper takes the list first, but
            // PostReceiveMailerDelivery receives employeeId first.
            return await PostReceiveMailerDelivery(employeeId, dataObject);
        }

        public async Task<DataResponse<string>> DeliveryMailerToProvinceAsync(List<MailerCurrentModel> dataObject, string employeeId)
        {
            // Same flip as above: employeeId goes first to PostDeliveryMailer.
            return await PostDeliveryMailer(employeeId, dataObject);
        }

        public async Task<DataResponse<string>> ReceiveMailerOnlyToProvinceAsync(List<ReceiveMTModel> dataObject)
        {
            return await PostReceiveOnly(dataObject);
        }

        #endregion

        #region Current Mailer

        /// <summary>
        /// Unlike the quick-input queries, statusId and txtSearch default to null rather than empty
        /// strings. They are passed to GetAllCurrentMailer as given, with pageIndex 0 and pageSize
        /// 30 by default.
        /// </summary>
        public async Task<DataResponse<List<MailerCurrentModel>>> GetAllCurrentMailerPreviewAsync(DateTime fromDate, DateTime toDate, string statusId = null, string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            return await GetAllCurrentMailer(fromDate, toDate, statusId, txtSearch, pageIndex, pageSize);
        }

        public async Task<DataResponse<string>> UpdateMailerAsync(MailerModel dataObject)
        {
            return await PostUpdateMailer(dataObject);
        }

        public async Task<DataResponse<string>> PostImportFileAsync(byte[] data)
        {
            // The raw file bytes are forwarded whole, and the string in the response comes from
            // PostImportFile.
            return await PostImportFile(data);
        }

        public async Task<DataResponse<List<MailerCurrentModel>>> GetProcessImportAsync(string path)
        {
            // The path string is forwarded unchanged, and the mailer list in the response comes
            // from GetProcessImportFile.
            return await GetProcessImportFile(path);
        }

        #endregion
    }
}
