using System;
using API.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using MiveRel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiveRel.Portable.Commons
{
    public partial class CenterController
    {

        #region ===== MAILER =====


        #region --Tracking -Hành trình bưu phẩm/đơn hàng -- 


        /// <summary>
        ///     Lấy toàn bộ thông tin Mailer Tracking hành trình đơn hàng - MAILER
        /// </summary>
        /// <param name="deviceid"></param>
        /// <param name="txtSearch"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns>string</returns>
        public async Task<DataResponse<List<TrackingM>>> GetAllTrackingByDevice(string deviceid, string txtSearch, int pageIndex = 0, int pageSize = 10)
        {

            var httpRequestHelper = new HttpRequestHelper<List<TrackingM>>();
            string url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_TRACKING_BY_DEVICE_PREVIEW_URL, deviceid, EscapeUrlValue(txtSearch), pageIndex, pageSize);

            var result = await httpRequestHelper.GetDataTranferAsync(url);
            return result;
        }


        #endregion



        #region --Add delete info tracking --
        #region **** MAILER

        /// <summary>
        ///     Add info tracking (result =="done") - Mailer
        /// </summary>
        /// <param name="data"></param>
        /// <returns> string </returns>
        public async Task<DataResponse<string>> AddTracking(TrackingM data)
        {
            var httpRequestHelper = new HttpRequestHelper<string>();
            string url = GlobalParameter.HOST + GlobalParameter.POST_ADD_TRACKING_MAILER_URL;
            string json = JsonConvert.SerializeObject(data);
            var result = await httpRequestHelper.PostDataTranferAsync(json, url);
            return result;

        }


        /// <summary>
        ///     Delete info tracking (result =="done") - Mailer
        /// </summary>
        /// <param name="data"></param>
        /// <returns> string </returns>
        public async Task<DataResponse<string>> DelTracking(TrackingM data)
        {
            var httpRequestHelper = new HttpRequestHelper<string>();
            string url = GlobalParameter.HOST + GlobalParameter.POST_DEL_TRACKING_MAILER_URL;
            string json = JsonConvert.SerializeObject(data);
            var result = await httpRequestHelper.PostDataTranferAsync(json, url);
            return result;

        }
        #endregion
        #endregion




        #region ==== TÌM KIẾM BÁO CÁO - REPORT ===========

        /// <summary>
        ///     Lấy danh sách tất cả báo cáo - MAILER
        /// </summary>
        /// <param name="reportName"></param>
        /// <param name="scope"></param>
        /// <param name="time"></param>
        /// <param name="txtSearch"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns>string</returns>
        public async Task<DataResponse<List<ReportModel>>> GetAllDbReportMasterPreview(string reportName, string scope, string time, string txtSearch, int pageIndex = 0, int pageSize = 10)
        {

            var httpRequestHelper = new HttpRequestHelper<List<ReportModel>>();
            string url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_DB_REPORT_MASTER_PREVIEW_URL, reportName, scope, time, EscapeUrlValue(txtSearch), pageIndex, pageSize);

            var result = await httpRequestHelper.GetDataTranferAsync(url);
            return result;
        }


        /// <summary>
        ///     Lấy danh sách tất cả báo cáo chi tiet - MAILER
        /// </summary>
        /// <param name="reportName"></param>
        /// <param name="scope1"></param>
        /// <param name="scopevalue1"></param>
        /// <param name="scope2"></param>
        /// <param name="time"></param>
        /// <param name="txtSearch"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns>string</returns>
        public async Task<DataResponse<List<ReportModel>>> GetAllDbReportdetailPreview(string reportName, string scope1, string scopevalue1, string scope2, string time, string txtSearch, int pageIndex = 0, int pageSize = 10)
        {

            var httpRequestHelper = new HttpRequestHelper<List<ReportModel>>();
            string url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_DB_REPORT_DETAIL_PREVIEW_URL, reportName, scope1, scopevalue1, scope2, time, EscapeUrlValue(txtSearch), pageIndex, pageSize);

            var result = await httpRequestHelper.GetDataTranferAsync(url);
            return result;
        }

        /// <summary>
        ///     Lấy danh sách tất cả báo cáo chi tiet - MAILER
        /// </summary>
        /// <param name="reportName"></param>
        /// <param name="scope1"></param>
        /// <param name="scopevalue1"></param>
        /// <param name="scope2"></param>
        /// <param name="scopevalue2"></param>
        /// <param name="time"></param>
        /// <param name="txtSearch"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns>string</returns>
        public async Task<DataResponse<List<ReportModelDetail>>> GetAllDbReportDetailMailerPreview(string reportName, string scope1, string scopevalue1, string scope2, string scopevalue2, string time, string txtSearch, int pageIndex = 0, int pageSize = 10)
        {

            var httpRequestHelper = new HttpRequestHelper<List<ReportModelDetail>>();
            string url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_DB_REPORT_DETAIL_MAILER_PREVIEW_URL, reportName, scope1, scopevalue1, scope2, scopevalue2, time, EscapeUrlValue(txtSearch), pageIndex, pageSize);

            var result = await httpRequestHelper.GetDataTranferAsync(url);
            return result;
        }
        #endregion



        #region --- SAREA - Dialog Cấu hình- Configuaration Dialog  ----

        #region === Change Password

        /// <summary>
        ///     Cập nhât mật khẩu người dùng
        /// </summary>
        /// <returns>string</returns>
        public static async Task<DataResponse<string>> ChangePassUser(string oldpass, string newpass, string newpassconfirm)
        {

            var httpRequestHelper = new HttpRequestHelper<string>();
            string url = GlobalParameter.HOST + GlobalParameter.GET_USER_CHANGE_PASS_URL;
            // The passwords go in the body, never in the address that servers and proxies log.
            string json = JsonConvert.SerializeObject(new { oldpass, newpass, newpassconfirm });

            var result = await httpRequestHelper.PostDataTranferAsync(json, url);
            return result;
        }
        #endregion



        #endregion

        #endregion
    }
}
