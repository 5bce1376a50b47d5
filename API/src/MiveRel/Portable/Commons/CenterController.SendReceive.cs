/*
 * Builds each request URL by joining GlobalParameter.HOST with a route template and sends it
 * through a new HttpRequestHelper created for that call, returning the helper's DataResponse
 * unchanged. The list-fetching methods format dates, filters and paging values into the template
 * and issue a GET. The calculation and upload methods serialize their argument to JSON with
 * Newtonsoft.Json and POST it. No state is kept between calls, and each URL starts with whatever
 * HOST holds at call time.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using API.Models;

namespace MiveRel.Portable.Commons {
	public partial class CenterController
    {
        /// <summary>
        /// Fetches one page of results for the date range, customer and search text; pageIndex and
        /// pageSize go into the URL as given, with no range check here.
        /// </summary>
        public async static Task<DataResponse<List<MailerCurrentModel>>> GetAcceptMailerCurrentAsync(DateTime fromDate, DateTime toDate, string customerid, string txtSearch, int pageIndex, int pageSize)
        {
            var httpHelper = new HttpRequestHelper<List<MailerCurrentModel>>();
            // Dates are formatted into the URL with the current culture's default format; the
            // search text is escaped, so characters such as '&' or '?' stay part of it.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_ACCEPT_MAILER_URL, fromDate, toDate, customerid, EscapeUrlValue(txtSearch), pageIndex, pageSize);
            // The awaited GET result is returned as is, so failures or empty results reach the
            // caller only through the DataResponse the helper builds.
            var r = await httpHelper.GetDataTranferAsync(url);
            return r;
        }
        public async static Task<DataResponse<QuickInputModel>> CaculatePriceTo(QuickInputModel dataObject)
        {
            var httpHelper = new HttpRequestHelper<QuickInputModel>();
            var url = GlobalParameter.HOST + GlobalParameter.POST_CACULATE_PRICE_TO_URL;
            // dataObject is only read here; the calculated values come back as a separate
            // QuickInputModel inside the response, not as changes to the argument.
            var jsonContent = JsonConvert.SerializeObject(dataObject);
            var r = await httpHelper.PostDataTranferAsync(jsonContent, url);
            return r;
        }
        /// <summary>
        /// Follows the same serialize-and-POST path as CaculatePriceTo, but with MailerModel and
        /// its own endpoint.
        /// </summary>
        public async static Task<DataResponse<MailerModel>> CaculateMailerTo(MailerModel dataObject)
        {
            var httpHelper = new HttpRequestHelper<MailerModel>();
            var url = GlobalParameter.HOST + GlobalParameter.POST_MAILER_CACULATE_PRICE_TO_URL;
            var jsonContent = JsonConvert.SerializeObject(dataObject);
            var r = await httpHelper.PostDataTranferAsync(jsonContent, url);
            return r;
        }
        public async static Task<DataResponse<string>> GetGenerateMailerNo()
        {
            var httpHelper = new HttpRequestHelper<string>();
            // FunctionKey is read when the call runs, so it must be set beforehand; a null value
            // is rendered by string.Format as an empty string in the URL.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_GENERATE_MAILER_NO_URL, CenterController.FunctionKey);
            var r = await httpHelper.GetDataTranferAsync(url);
            return r;
        }
        /// <summary>
        /// An instance method, unlike most here, so callers need a CenterController object even
        /// though the body uses only static members; both free-text filters are escaped.
        /// </summary>
        public async Task<DataResponse<List<SendMTModel>>> GetAllSendMailerPreviewAsync(DateTime fromDate, DateTime toDate, string receiveProvince, string txtSearch, int pageIndex, int pageSize)
        {
            var httpHelper = new HttpRequestHelper<List<SendMTModel>>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_SEND_MAILER_PREVIEW_URL, fromDate, toDate, EscapeUrlValue(receiveProvince), EscapeUrlValue(txtSearch), pageIndex, pageSize);
            var r = await httpHelper.GetDataTranferAsync(url);
            return r;
        }
        public async Task<DataResponse<List<MailerCODDelivery>>> GetAllMailerCODPreviewAsync(DateTime fromDate, DateTime toDate, string txtSearch, int pageIndex, int pageSize)
        {
            var httpHelper = new HttpRequestHelper<List<MailerCODDelivery>>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_MAILER_COD_PREVIEW_URL, fromDate, toDate, EscapeUrlValue(txtSearch), pageIndex, pageSize);
            var r = await httpHelper.GetDataTranferAsync(url);
            return r;
        }
        /// <summary>
        /// Takes no paging or search values, and the response is a single count object rather than
        /// a list.
        /// </summary>
        public async static Task<DataResponse<MailerCODRemainingCount>> GetMailerCODRemainingCount(DateTime fromDate, DateTime toDate)
        {
            var httpHelper = new HttpRequestHelper<MailerCODRemainingCount>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_REMAINING_RECEIPT_COUNT_URL, fromDate, toDate);
            var r = await httpHelper.GetDataTranferAsync(url);
            return r;
        }
        public async Task<DataResponse<List<ReceiveMTModel>>> GetAllReceiveMailerPreviewAsync(DateTime fromDate, DateTime toDate, string fromPO, string txtSearch, int pageIndex, int pageSize)
        {
            var httpHelper = new HttpRequestHelper<List<ReceiveMTModel>>();

            // Arguments fill the template's placeholders by position, so reordering them changes
            // which value lands in which part of the URL.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_RECEIVE_MAILER_PREVIEW_URL, fromDate, toDate, fromPO, EscapeUrlValue(txtSearch), pageIndex, pageSize);
            var r = await httpHelper.GetDataTranferAsync(url);
            return r;
        }
        /// <summary>
        /// The list is sent as a JSON array; an empty list serializes to [] and is still posted,
        /// since nothing here checks the count.
        /// </summary>
        public async static Task<DataResponse<string>> UpLoadOffLineDataSend(List<SendMTModel> dataObject)
        {
            var httpHelper = new HttpRequestHelper<string>();
            var url = GlobalParameter.HOST + GlobalParameter.POST_SEND_MAILER_TO_TTKT_URL;
            var jsonContent = JsonConvert.SerializeObject(dataObject);
            var r = await httpHelper.PostDataTranferAsync(jsonContent, url);
            return r;
        }
        /// <summary>
        /// Uses the same body as UpLoadOffLineDataSend but formats postOfficeId into the route, so
        /// the endpoint's template decides where the list is sent.
        /// </summary>
        public async static Task<DataResponse<string>> UpLoadOffLineDataSendMTTo(List<SendMTModel> dataObject, string postOfficeId)
        {
            var httpHelper = new HttpRequestHelper<string>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.POST_SEND_MAILER_TO_PROVINCE_URL, postOfficeId);
            var jsonContent = JsonConvert.SerializeObject(dataObject);
            var r = await httpHelper.PostDataTranferAsync(jsonContent, url);
            return r;
        }
        /// <summary>
        /// employeeId travels in the URL while the list travels in the body; a null id becomes an
        /// empty string through string.Format.
        /// </summary>
        public async static Task<DataResponse<string>> UpLoadOffLineDataReceive(List<ReceiveMTModel> dataObject, string employeeId)
        {
            var httpHelper = new HttpRequestHelper<string>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.POST_RECEIVE_MAILER_TO_TTKT_URL, employeeId);
            var jsonContent = JsonConvert.SerializeObject(dataObject);
            var r = await httpHelper.PostDataTranferAsync(jsonContent, url);
            return r;
        }
    }
}
