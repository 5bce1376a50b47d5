using System;
using System.Collections.Generic;
using API.Models;
using System.Net.Http;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;

namespace MiveRel.Portable.Commons
{
    public partial class CenterController
    {
        /// <summary>
        /// Builds a GET for one mail item's tracking data; mailerId is placed into the URL template
        /// by string.Format without escaping, so it must already be a URL-safe value.
        /// </summary>
        public async Task<DataResponse<TrackingModel>> LoadMailerForCSQI(string mailerId)
        {
            var helper = new HttpRequestHelper<TrackingModel>();
            // HOST is prefixed to every path in this class, so all templates here must be relative
            // paths that start where HOST ends.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_TRACKING_MAILER_URL, mailerId);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }

        /*
         * Load all information of dashboard in back end include counting all information needed in dashboard screen.
         * @Date : 3/8/2016
         * @Params: type : "desktop" is representing to send request to desktop, else API will return data format using in phone.
         * @Return: a list contains a information of dashboard. include ID, TITLE and AMOUT
        */

        public async Task<DataResponse<List<DBItemInfo>>> LoadDashboardSumariesAsync(string type)
        {
            var helper = new HttpRequestHelper<List<DBItemInfo>>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_DASHBOARD_SUMARY_URL, type);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }


        /*
         * Load all quick input screen information from back end;
         * @Date : 5/8/2016
         * @Params: type : "desktop" is representing to send request to desktop, else API will return data format using in phone.
         * @Params: viewtype: type of task need to get counting.
         * @Return: a list contains a information of dashboard. include ID, TITLE and AMOUT
        */

        public async Task<DataResponse<List<DBItemInfo>>> LoadQuickInputSumariesAsync(string type,string viewtype)
        {
            var helper = new HttpRequestHelper<List<DBItemInfo>>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_DASHBOARD_QUICK_INPUT_URL, type, viewtype);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }


        /*
             * Load all information of Delivery screen in menu
             * @Date : 29/8/2016
             * @Params: type : "desktop" is representing to send request to desktop, else API will return data format using in phone.
             * @Return: a list contains a information of dashboard Delivery Menu. include ID, TITLE and AMOUT
            */

        public async Task<DataResponse<List<DBItemInfo>>> LoadDashBoardDeliveryAsync(string type)
        {
            var helper = new HttpRequestHelper<List<DBItemInfo>>();
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_DASHBOARD_DELIVERY_URL, type);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }

        /*
         * Load amount information of quick input dashboard in back end.
         * @Date : 5/8/2016
         * @Params: type : "desktop" is representing to send request to 
         * @Return: a list contains a information of quick input list. include ID, TITLE and AMOUT
        */

        public async Task<DataResponse<List<DBItemInfo>>> LoadQuickInputAmountSumariesAsync(string type)
        {
            // Same request as LoadQuickInputBaseSumariesAsync with the amount selector fixed; the
            // Count variant differs only in that second argument, so both depend on the same URL
            // template.
            return await LoadQuickInputBaseSumariesAsync(type, GlobalParameter.SUMARY_AMOUNT_TYPE_STRING);
        }

        /*
         * Load counting information of quick input dashboard in back end.
         * @Date : 5/8/2016
         * @Params: type : "desktop" is representing to send request to 
         * @Return: a list contains a information of quick input list. include ID, TITLE and AMOUT
        */

        public async Task<DataResponse<List<DBItemInfo>>> LoadQuickInputCountSumariesAsync(string type)
        {
            return await LoadQuickInputBaseSumariesAsync(type, GlobalParameter.SUMARY_QUANTITY_TYPE_STRING);
        }

        /*
         * Load summary information of home screen in back end.
         * @Date : 5/8/2016
         * @Params: type : "desktop" is representing to send request to 
         * @Return: a list contains a information of quick input list. include ID, TITLE and AMOUT
        */

        public async Task<DataResponse<List<DBItemInfo>>> LoadSummaryListAsync(string type)
        {
            var helper = new HttpRequestHelper<List<DBItemInfo>>();
            // Reuses the quick-input template with the home-screen selector as its second
            // placeholder, so a change to GET_DASHBOARD_QUICK_INPUT_URL also changes the home
            // summary request.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_DASHBOARD_QUICK_INPUT_URL, type, GlobalParameter.SUMARY_HOME_SRCEEN_STRING);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }


        /*
             * Load all dashboard base information in back end include counting all information needed in quick input screen.
             * @Date : 5/8/2016
             * @Params: type : "desktop" is representing to send request to 
             * @Usage : Always Call other function to use
             * @Return: a list contains a information of quick input list. include ID, TITLE and AMOUT
            */

        public async Task<DataResponse<List<DBItemInfo>>> LoadQuickInputBaseSumariesAsync(string type,string amountType)
        {
            var helper = new HttpRequestHelper<List<DBItemInfo>>();
            // type fills placeholder {0} and amountType fills {1}; swapping the arguments yields a
            // valid-looking URL that asks for the wrong data.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_DASHBOARD_QUICK_INPUT_URL,type,amountType);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }


        /*
            * Upload image chosen of notification to server as jpg
            * @Date : 5/7/2016
            * @Params: byte[] : raw data of image (byte[])
            * @Return: read UploadFileAsync() from http request helper comment.
           */
        public async Task<DataResponse<String>> UploadImageNotification(byte[] data)
        {
            var helper = new HttpRequestHelper<String>();
            var url = GlobalParameter.HOST + GlobalParameter.POST_NOTIFICATION_IMAGE_URL;
            // The "jpg" argument is passed to the helper alongside the bytes, so callers must
            // supply JPEG-encoded data to match it.
            var response = await helper.UploadFileAsync(data, url, "jpg");
            return response;
        }

        /*
            * Upload data of notification include send to, title, content, root_server_address.
            * @Date : 5/7/2016
            * @Params: Whole Information of notification
            * @Return: read PostDataTranferAsync() from http request helper comment.
           */
        public async Task<DataResponse<String>> UploadNotification(NotificationModel data)
        {
            var helper = new HttpRequestHelper<String>();
            var url = GlobalParameter.HOST + GlobalParameter.POST_CREATE_NOTIFICATION_URL;
            // The whole model is serialized with default Newtonsoft settings, so every public
            // property, including nulls, goes into the request body; renaming a property changes
            // the JSON field the server receives.
            var jsonContent = JsonConvert.SerializeObject(data);
            var response = await helper.PostDataTranferAsync(jsonContent, url);
            return response;
        }

        /*
          * load Send notification view and specific information
          * @Date : 5/7/2016
          * @Params: Page Index of paging pattern
          * @Params: Page size is amount of notification item.
          * @Return: List of sent notifications
         */

        public async Task<DataResponse<List<NotificationModel>>> LoadSendViewNotification(int pageIndex, int pageSize)
        {
            var helper = new HttpRequestHelper<List<NotificationModel>>();
            // pageIndex fills {0} and pageSize fills {1}; both are formatted as plain integers,
            // and whether paging starts at zero or one is set by the server.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_SEND_NOTIFICATION_URL, pageIndex, pageSize);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }

        /*
          * load Receive notification view and specific information
          * @Date : 5/7/2016
          * @Params: Page Index of paging pattern
          * @Params: Page size is amount of notification item.
          * @Return: List of received notifications
         */

        public async Task<DataResponse<List<NotificationModel>>> LoadReceiveViewNotification(int pageIndex, int pageSize)
        {
            var helper = new HttpRequestHelper<List<NotificationModel>>();
            // Same paging layout as the sent list, but on the receive endpoint; keep the two
            // templates in step when changing paging parameters.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.GET_ALL_RECEVIE_NOTIFICATION_URL, pageIndex, pageSize);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }

        /*
          * Find a notification and its specific information
          * @Date : 5/7/2016
          * @Params: documentId is a guid strings of the item clicked. need to check type of View send or receive and set receive = true
          * @Return: the notification found
         */

        public async Task<DataResponse<NotificationModel>> FindNotificationAsync(string documentId, bool isReceiveView)
        {
            var helper = new HttpRequestHelper<NotificationModel>();
            // The bool is formatted by string.Format as "True" or "False", so the server must
            // accept that capitalization; pass true only when opening the item from the receive
            // view.
            var url = GlobalParameter.HOST + string.Format(GlobalParameter.FIND_NOTIFICATION_URL, documentId, isReceiveView);
            var response = await helper.GetDataTranferAsync(url);
            return response;
        }

        /// <summary>
        /// Posts a new service advance payment as JSON and returns the server's string reply
        /// wrapped in DataResponse.
        /// </summary>
        public async Task<DataResponse<string>> CreateServiceAdvancePaymentAsync(AddSGAdvancePaymentModel data)
        {
            var helper = new HttpRequestHelper<string>();
            var url = GlobalParameter.HOST + GlobalParameter.POST_ADD_SG_AP_URL;
            // Serialized with default settings like UploadNotification, so the model's property
            // names define the request body.
            var jsonContent = JsonConvert.SerializeObject(data);
            var response = await helper.PostDataTranferAsync(jsonContent, url);
            return response;
        }
    }
}
