/*
 * Wraps server endpoints for notifications, filter settings, advance payments and the user's
 * profile and password as async calls on the partial CenterController. Each method builds a URL by
 * appending a GlobalParameter template to GlobalParameter.HOST. It fills that template's
 * placeholders with the caller's arguments, escaping string values through EscapeUrlValue. It then
 * hands the URL, plus a JSON body for posts, to a new HttpRequestHelper typed to the expected
 * payload. The helper's DataResponse is returned unchanged, so any error handling is whatever that
 * helper does.
 */
using API.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using MiveRel.Portable.Models;

namespace MiveRel.Portable.Commons
{
    public partial class CenterController
    {
        /// <summary>
        /// Uri.EscapeDataString throws on null, so null is passed through instead; string.Format
        /// then renders it as an empty placeholder. For example, "a b&amp;c" becomes "a%20b%26c",
        /// so it cannot add extra query parameters or path segments.
        /// </summary>
        private static string EscapeUrlValue(string value)
        {
            return value == null ? null : Uri.EscapeDataString(value);
        }

        #region ------- Document Notification Task --------

        public async Task<DataResponse<NotificationModel>> GetNotificationDetailAsync(string documentId, bool isReceiveView)
        {
            var httpClientHelper = new HttpRequestHelper<NotificationModel>();
            // The bool is formatted with bool.ToString, so the URL carries "True" or "False" with
            // a capital first letter.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_NOTIFICATION_DETAIL_URL, EscapeUrlValue(documentId), isReceiveView);
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        public async Task<DataResponse<string>> PostCommentNotificationAsync(NotiCommentModel comment)
        {
            var httpClientHelper = new HttpRequestHelper<string>();
            // The comment model is serialized with Newtonsoft defaults, so the JSON keys are its
            // property names as declared.
            var data = JsonConvert.SerializeObject(comment);
            var url = GlobalParameter.HOST + GlobalParameter.POST_COMMENT_NOTIFICATION_TO_URL;
            var dataResponse = await httpClientHelper.PostDataTranferAsync(data, url);
            return dataResponse;
        }

        public async Task<DataResponse<int>> GetNewNotiCountAsync(int currentId)
        {
            var httpClientHelper = new HttpRequestHelper<int>();
            // currentId is inserted as a plain integer without escaping, since its digits and
            // optional minus sign need none.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_NEW_COUNT_NOTIFICATION_URL, currentId);
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        public async Task<DataResponse<int>> GetMenuCountNotiAsync()
        {
            var httpClientHelper = new HttpRequestHelper<int>();
            // The template takes no arguments and is used as written.
            var url = GlobalParameter.HOST + GlobalParameter.GET_MENU_COUNT_NOTIFICATION_URL;
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        #region ------- Filter --------

        public async Task<DataResponse<ConfigFilterModel>> GetFilterConfigAsync(string functionId, string filterName)
        {
            var httpClientHelper = new HttpRequestHelper<ConfigFilterModel>();
            // Both values are escaped separately, so reserved characters in either one stay inside
            // its own placeholder.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_FILTER_CONFIG_URL, EscapeUrlValue(functionId), EscapeUrlValue(filterName));
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        #endregion
        #endregion

        /// <summary>
        /// Get Advance Payment detail
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public async Task<DataResponse<AdvancePaymentModelDetail>> GetAdvancePaymentDetailAsync(string documentId)
        {
            var httpClientHelper = new HttpRequestHelper<AdvancePaymentModelDetail>();
            // The document id is escaped before formatting, the same as in
            // GetNotificationDetailAsync.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ADVANCE_PAYMENT_DETAIL_URL, EscapeUrlValue(documentId));
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        public async Task<DataResponse<List<AdvancePaymentModel>>> GetPreviewAdvancePaymentAsync(string txtSearch, int pageIndex, int pageSize)
        {
            var httpClientHelper = new HttpRequestHelper<List<AdvancePaymentModel>>();
            // A null txtSearch leaves an empty search placeholder; pageIndex and pageSize are
            // inserted unchanged, so their paging meaning comes from the server.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_ADVANCE_PAYMENT_PREVIEW_URL, EscapeUrlValue(txtSearch), pageIndex, pageSize);
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        /// <summary>
        /// Get list of Advance Payment want to approve
        /// </summary>
        /// <param name="txtSearch"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ApproveSGAdvancePaymentModel>>> GetAllApproveSGAdvancePaymetAsync(string txtSearch, int pageIndex, int pageSize)
        {
            var httpClientHelper = new HttpRequestHelper<List<ApproveSGAdvancePaymentModel>>();
            // This differs from GetPreviewAdvancePaymentAsync only in the template and the element
            // type of the returned list.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_SG_ADVANCE_PAYMENT_PREVIEW_URL, EscapeUrlValue(txtSearch), pageIndex, pageSize);
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        public async Task<DataResponse<List<ApproveSGAdvancePaymentModel>>> GetAllApproveSGAdvancePaymetEmpAsync(string txtSearch, int pageIndex, int pageSize)
        {
            var httpClientHelper = new HttpRequestHelper<List<ApproveSGAdvancePaymentModel>>();
            // This is the same request shape as GetAllApproveSGAdvancePaymetAsync, but it uses the
            // employee template.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_SG_ADVANCE_PAYMENT_EMP_URL, EscapeUrlValue(txtSearch), pageIndex, pageSize);
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        /// <summary>
        /// Approve or Denied Advance Payment
        /// </summary>
        /// <param name="documentid"></param>
        /// <param name="approvestatus"></param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostApproveSGAdvancePaymentAsync(string documentid, string approvestatus)
        {
            var httpClientHelper = new HttpRequestHelper<string>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.POST_APPROVESGAP_URL, EscapeUrlValue(documentid), EscapeUrlValue(approvestatus));
            // The request goes through GetDataTranferAsync, so the document id and the approval
            // status both travel in the URL rather than in a request body.
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        /// <summary>
        /// Get User Profield
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<UserProfieldModel>> GetUserProfieldAsync()
        {
            var httpClientHelper = new HttpRequestHelper<UserProfieldModel>();
            // string.Format with no arguments returns the template unchanged only if it has no
            // placeholders. Any "{0}" in it would throw a FormatException.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_USER_PROFIELD_URL);
            var dataResponse = await httpClientHelper.GetDataTranferAsync(url);
            return dataResponse;
        }

        /// <summary>
        /// Change User Password
        /// </summary>
        /// <param name="oldpass"></param>
        /// <param name="newpass"></param>
        /// <param name="newpassconfirm"></param>
        /// <returns></returns>
        [System.Obsolete]
        public async Task<DataResponse<string>> PostChangePassword(string oldpass, string newpass, string newpassconfirm)
        {
            var httpClientHelper = new HttpRequestHelper<string>();
            var url = GlobalParameter.HOST + GlobalParameter.POST_CHANGE_PASS_ACCOUNT_URL;
            // The anonymous object takes its property names from the parameters, so the JSON keys
            // are oldpass, newpass and newpassconfirm. Renaming a parameter changes the key the
            // server receives.
            var jsonContent = JsonConvert.SerializeObject(new { oldpass, newpass, newpassconfirm });
            // Unlike the approval call, the passwords are sent in the POST body, not in the URL.
            var dataResponse = await httpClientHelper.PostDataTranferAsync(jsonContent, url);
            return dataResponse;
        }
    }
}
