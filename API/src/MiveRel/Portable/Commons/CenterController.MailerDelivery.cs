/*
 * Wraps the server's mailer-delivery endpoints as async calls on the partial CenterController.
 * Each method creates a new HttpRequestHelper typed to the payload it expects. It builds a URL by
 * appending a GlobalParameter pattern to GlobalParameter.HOST. It then posts a
 * Newtonsoft-serialized body, uploads raw bytes, or issues a GET. The helper's DataResponse is
 * returned unchanged, so deciding success or failure is left to HttpRequestHelper and the caller.
 * The methods keep nothing between calls and use only locals and GlobalParameter values, so no
 * call order is required.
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
        /// employeeId goes into the URL through string.Format without escaping, so it must already
        /// be valid in a URL. The whole list is sent as one JSON array in the body: an empty list
        /// serializes to "[]" and a null list to "null".
        /// </summary>
        public async Task<DataResponse<string>> PostReceiveMailerDelivery(string employeeId, List<ReceiveMTModel> dataObject)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.POST_RECEIVE_MAILER_DELIVERY_URL, employeeId);
            string jsonDataObject = JsonConvert.SerializeObject(dataObject);
            DataResponse<string> response = await helper.PostDataTranferAsync(jsonDataObject, postUrl);
            return response;
        }

        /// <summary>
        /// Same steps as PostReceiveMailerDelivery, but with the delivery URL pattern and
        /// MailerCurrentModel items in the body, so employeeId must again be URL-safe as passed.
        /// </summary>
        public async Task<DataResponse<string>> PostDeliveryMailer(string employeeId, List<MailerCurrentModel> dataObject)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.POST_DELIVERY_MAILER_URL, employeeId);
            string jsonDataObject = JsonConvert.SerializeObject(dataObject);
            DataResponse<string> response = await helper.PostDataTranferAsync(jsonDataObject, postUrl);
            return response;
        }
        public async Task<DataResponse<string>> PostReceiveOnly( List<ReceiveMTModel> dataObject)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();
            // No string.Format here, so the pattern is appended exactly as stored, and any braces
            // in it reach the URL unchanged.
            string postUrl = GlobalParameter.HOST + GlobalParameter.POST_RECEIVE_MAILER_ONLY_URL;
            string jsonDataObject = JsonConvert.SerializeObject(dataObject);
            DataResponse<string> response = await helper.PostDataTranferAsync(jsonDataObject, postUrl);
            return response;
        }

        public async Task<DataResponse<List<MailerCurrentModel>>> GetAllCurrentMailer(DateTime fromDate, DateTime toDate, string statusId, string txtSearch, int pageIndex, int pageSize)
        {
            HttpRequestHelper<List<MailerCurrentModel>> helper = new HttpRequestHelper<List<MailerCurrentModel>>();
            // The dates go through string.Format, so unless the URL pattern gives its own date
            // format they are written in the device's current culture format. statusId is
            // inserted exactly as passed, so it must already be valid inside a URL; txtSearch is
            // escaped.
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_CURRENT_MAILER_PREVIEW_URL, fromDate, toDate
                                                                 , statusId, EscapeUrlValue(txtSearch), pageIndex, pageSize);
            // pageIndex and pageSize are written into the URL with no range check, so zero or
            // negative values reach the server as they are. The body is read as a list of
            // MailerCurrentModel.
            DataResponse<List<MailerCurrentModel>> response = await helper.GetDataTranferAsync(postUrl);
            return response;
        }

        public async Task<DataResponse<string>> PostUpdateMailer(MailerModel dataObject)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();
            // string.Format with no arguments returns the pattern, except that doubled braces
            // collapse to single ones and a numbered placeholder would throw FormatException.
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.POST_UPDATE_MAILER_URL);
            // The whole MailerModel is serialized with default Newtonsoft settings, so every
            // property those settings include ends up in the body.
            string jsonDataObject = JsonConvert.SerializeObject(dataObject);
            DataResponse<string> response = await helper.PostDataTranferAsync(jsonDataObject, postUrl);
            return response;
        }
        public async Task<DataResponse<string>> PostImportFile( byte[] data)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.POST_IMPORT_FILE_URL);
            // The bytes are not inspected here. The fixed string "xlsx" is passed to
            // UploadFileAsync whatever the data actually holds.
            DataResponse<string> response = await helper.UploadFileAsync(data, postUrl, "xlsx");
            return response;
        }
        public async Task<DataResponse<List<MailerCurrentModel>>> GetProcessImportFile(string path)
        {
            HttpRequestHelper<List<MailerCurrentModel>> helper = new HttpRequestHelper<List<MailerCurrentModel>>();
            // path is inserted unescaped, unlike txtSearch in the list queries, so spaces, slashes
            // or query characters in it change the URL itself.
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.GET_PROCESS_IMPORT_FILE_URL, path);
            DataResponse<List<MailerCurrentModel>> response = await helper.GetDataTranferAsync(postUrl);
            return response;
        }

        public async Task<DataResponse<string>> GetAcceptMailer(string mailerId)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();
            // mailerId is placed into the pattern without escaping. The reply is read as a plain
            // string inside DataResponse, just as in GetRejectMailer.
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ACCEPTED_MAILER_URL, mailerId);
            DataResponse<string> response = await helper.GetDataTranferAsync(postUrl);
            return response;
        }
        public async Task<DataResponse<string>> GetRejectMailer(string mailerId)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.GET_REJECT_MAILER_URL, mailerId);
            DataResponse<string> response = await helper.GetDataTranferAsync(postUrl);
            return response;
        }
        public async Task<DataResponse<string>> GetForwardMailer(string mailerId, string employeeId)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();
            // mailerId fills format argument 0 and employeeId argument 1. Passing them in the
            // opposite order still builds a valid-looking URL, just for the wrong mailer or
            // employee.
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.GET_FORWARD_MAILER_URL, mailerId, employeeId);
            DataResponse<string> response = await helper.GetDataTranferAsync(postUrl);
            return response;
        }
        public async Task<DataResponse<List<RemainingDeliveryDataContract>>> GetRemainingDelivery(DateTime fromDate, DateTime toDate, string deliveryStatus, string txtSearch, int pageIndex, int pageSize)
        {
            HttpRequestHelper<List<RemainingDeliveryDataContract>> helper = new HttpRequestHelper<List<RemainingDeliveryDataContract>>();
            // The dates and text follow the same rules as in GetAllCurrentMailer: the current
            // culture formats the dates unless the pattern sets a format, deliveryStatus goes in
            // exactly as given, and txtSearch is escaped.
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.GET_REMAINING_DELIVERY_URL, fromDate, toDate
                                                                  , deliveryStatus, EscapeUrlValue(txtSearch), pageIndex, pageSize);
            // The reply is read as a list of RemainingDeliveryDataContract. pageIndex and pageSize
            // pass through unchecked, as in GetAllCurrentMailer.
            DataResponse<List<RemainingDeliveryDataContract>> response = await helper.GetDataTranferAsync(postUrl);
            return response;
        }
        public async Task<DataResponse<List<StatusDataContract>>> GetDeliveryStatus()
        {
            HttpRequestHelper<List<StatusDataContract>> helper = new HttpRequestHelper<List<StatusDataContract>>();
            // With no parameters, every call requests the same URL, built by running the pattern
            // through string.Format alone.
            string postUrl = GlobalParameter.HOST + string.Format(GlobalParameter.GET_DELIVERY_STATUS_URL);
            DataResponse<List<StatusDataContract>> response = await helper.GetDataTranferAsync(postUrl);
            return response;
        }
    }
}
