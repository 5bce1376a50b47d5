/*
 * Wraps the delivery-related server endpoints as async calls, each returning the helper's
 * DataResponse unchanged. Every method creates a fresh HttpRequestHelper typed to the expected
 * payload and forms the address by prefixing GlobalParameter.HOST to an endpoint path. It then
 * issues one request: a GET for lists, mailer, delivery and tracking data; a POST of a
 * Json.NET-serialized model for updates and the GPS address lookup; or a file upload for the
 * capture image. The methods share only the static GlobalParameter values, so they need no
 * particular call order.
 */
using API.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveRel.Portable.Models;

namespace MiveRel.Portable.Commons
{
    public partial class CenterController
    {
        /// <summary>
        /// Get Reason
        /// </summary>
        public async Task<DataResponse<List<ReasonDataContract>>> GetReasonAsync()
        {
            // The type argument sets what the reply is read into, so it must match the shape this
            // endpoint returns, here a list of reason items.
            HttpRequestHelper<List<ReasonDataContract>> helper = new HttpRequestHelper<List<ReasonDataContract>>();

            // HOST holds the base address and the constant holds only the path; they are joined by
            // plain concatenation, with no separator added here.
            string apiFullUri = GlobalParameter.HOST + GlobalParameter.GET_REASON_TYPES_URL;

            // A GET with no body; the resulting DataResponse is passed back as is, with no checks
            // in this method.
            var result = await helper.GetDataTranferAsync(apiFullUri);

            return result;
        }

        /// <summary>
        /// Get Status
        /// </summary>
        public async Task<DataResponse<List<StatusDataContract>>> GetStatusAsync()
        {
            HttpRequestHelper<List<StatusDataContract>> helper = new HttpRequestHelper<List<StatusDataContract>>();

            string apiFullUri = GlobalParameter.HOST + GlobalParameter.GET_STATUS_TYPES_URL;

            var result = await helper.GetDataTranferAsync(apiFullUri);

            return result;
        }

        /// <summary>
        /// Get COD
        /// </summary>
        public async Task<DataResponse<List<ValueListCBX>>> GetCODTypesAsync()
        {
            HttpRequestHelper<List<ValueListCBX>> helper = new HttpRequestHelper<List<ValueListCBX>>();

            string apiFullUri = GlobalParameter.HOST + GlobalParameter.GET_COD_TYPES_URL;

            var result = await helper.GetDataTranferAsync(apiFullUri);

            return result;
        }

        /// <summary>
        /// Get Cash Payment
        /// </summary>
        public async Task<DataResponse<List<ValueListCBX>>> GetCashPaymentTypesAsync()
        {
            HttpRequestHelper<List<ValueListCBX>> helper = new HttpRequestHelper<List<ValueListCBX>>();

            string apiFullUri = GlobalParameter.HOST + GlobalParameter.GET_CASH_PAYMENT_URL;

            var result = await helper.GetDataTranferAsync(apiFullUri);

            return result;
        }

        /// <summary>
        /// Get Address By GPS
        /// </summary>
        public async Task<DataResponse<Address>> GetAddressByGpsAsync(GPSModel dataObject)
        {
            HttpRequestHelper<Address> helper = new HttpRequestHelper<Address>();

            string apiFullUri = GlobalParameter.HOST + GlobalParameter.GET_ADDRESS_BY_GPS_URL;

            // The GPS model becomes the JSON request body; a null model serializes to the text
            // null rather than failing here.
            var postContent = JsonConvert.SerializeObject(dataObject);

            var result = await helper.PostDataTranferAsync(postContent, apiFullUri);

            return result;
        }

        /// <summary>
        /// Get Mailer for Edit
        /// </summary>
        public async Task<DataResponse<MailerModel>> GetMailerForEditAsync(string mailerId)
        {
            HttpRequestHelper<MailerModel> helper = new HttpRequestHelper<MailerModel>();

            // The path constant is a format template whose {0} receives mailerId; a null id is
            // formatted as an empty string, leaving an empty segment in the address.
            string apiFullUri = GlobalParameter.HOST + string.Format(GlobalParameter.GET_MAILER_FOR_EDIT_URL, mailerId);

            var result = await helper.GetDataTranferAsync(apiFullUri);

            return result;
        }

        /// <summary>
        /// Get Delivery Detail.
        /// </summary>
        public async Task<DataResponse<DeliveryModel>> GetDeliveryDetailAsync(string mailerId, string documentId)
        {
            HttpRequestHelper<DeliveryModel> helper = new HttpRequestHelper<DeliveryModel>();

            // Argument order matters: mailerId fills {0} and documentId fills {1}, so for a
            // template ending in {0}/{1}, ids M1 and D2 give .../M1/D2.
            string apiFullUri = GlobalParameter.HOST + string.Format(GlobalParameter.GET_DELIVERY_DETAIL_URL, mailerId, documentId);

            var result = await helper.GetDataTranferAsync(apiFullUri);

            return result;
        }

        /// <summary>
        /// Post Update Delivery To
        /// </summary>
        public async Task<DataResponse<string>> PostUpdateDeliveryToAsync(DeliveryModel data)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();

            string apiFullUri = GlobalParameter.HOST + GlobalParameter.POST_UPDATE_DELEVERY_TO_URL;

            // Same DeliveryModel body as the return update; the two methods differ only in the
            // endpoint path constant.
            var postContent = JsonConvert.SerializeObject(data);

            var result = await helper.PostDataTranferAsync(postContent, apiFullUri);

            return result;
        }

        /// <summary>
        /// Post Update Delivery Return
        /// </summary>
        public async Task<DataResponse<string>> PostUpdateDeliveryReturnAsync(DeliveryModel data)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();

            string apiFullUri = GlobalParameter.HOST + GlobalParameter.POST_UPDATE_DELEVERY_RETURN_URL;

            var postContent = JsonConvert.SerializeObject(data);

            var result = await helper.PostDataTranferAsync(postContent, apiFullUri);

            return result;
        }

        /// <summary>
        /// Post Confirm COD
        /// </summary>
        public async Task<DataResponse<string>> PostConfirmCodAsync(CashReceiptCODModel data)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();

            // Posts a CashReceiptCODModel and, like the other updates, reads the reply as a
            // string.
            string apiFullUri = GlobalParameter.HOST + GlobalParameter.POST_CONFIRM_COD_TO_URL;

            var postContent = JsonConvert.SerializeObject(data);

            var result = await helper.PostDataTranferAsync(postContent, apiFullUri);

            return result;
        }

        /// <summary>
        /// Post Delivery Capture Image
        /// </summary>
        public async Task<DataResponse<string>> PostDeliveryCaptureImageAsync(string mailerId, string documentId, byte[] data)
        {
            HttpRequestHelper<string> helper = new HttpRequestHelper<string>();

            // The mailer and document ids travel in the address, not the body, tying the uploaded
            // image to that delivery.
            string apiFullUri = GlobalParameter.HOST + string.Format(GlobalParameter.POST_DELIVERY_CAPTURE_IMAGE_URL, mailerId, documentId);

            // The bytes are uploaded unchanged with the fixed extension jpg, so callers must pass
            // image data in that format.
            var result = await helper.UploadFileAsync(data, apiFullUri, "jpg");

            return result;
        }

        /// <summary>
        /// Get Tracking Delivery
        /// </summary>
        public async Task<DataResponse<TrackingModel>> GetTrackingDeliveryAsync(string mailerId)
        {
            HttpRequestHelper<TrackingModel> helper = new HttpRequestHelper<TrackingModel>();

            // Only the mailer id fills the template; the reply is read into a TrackingModel.
            string apiFullUri = GlobalParameter.HOST + string.Format(GlobalParameter.GET_TRACKING_DELIVERY, mailerId);

            var result = await helper.GetDataTranferAsync(apiFullUri);

            return result;
        }
    }
}
