using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using API.Models;
using API.Repositories;
using Newtonsoft.Json;
using MiveRel.Portable.Models;
using System.Net;
using MiveRel.Portable.Commons.Resource;
using Xamarin.Forms;

namespace MiveRel.Portable.Commons
{
    public class CenterController
    {
        /// <summary>
        /// Lấy về danh sách delivery theo ngày search
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<RemainingDeliveryDataContract>>> GetRemainingDeliveryAsync(DateTime fromDate, DateTime toDate, string deliveryStatus = "", string txtSearch = "", int pageIndex = 0, int pageSize = 30)
        {
            var searchDate = new ModelSearchDate
            {
                fromDate = fromDate,
                toDate = toDate,
                pageIndex = pageIndex,
                pageSize = pageSize,
                textSearch = txtSearch,
                documentStatus = deliveryStatus
            };
            var url = BELLENOUrls.GetRemainingDeliveryUrls;
            var response = await ApiManageRepository.Instance.PostData<List<RemainingDeliveryDataContract>>(url, searchDate);

            return response;
        }

        /// <summary>
        /// Center noi bo bam vao nut acception
        /// Delivery se confirm document nay khi den lay hang
        /// </summary>
        /// <param name="mailerId">Mailer Id to accept</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> AcceptMailerAsync(string mailerId)
        {
            var url = BELLENOUrls.AcceptMailerUrls + mailerId;
            var response = await ApiManageRepository.Instance.PostData<string>(url, null);

            return response;

        }

        /// <summary>
        /// Center reject mailer luon
        /// </summary>
        /// <param name="mailerId">Mailer Id to reject</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> RejectMailerAsync(string mailerId)
        {
            var url = BELLENOUrls.RejectMailerUrls + mailerId;
            var response = await ApiManageRepository.Instance.PostData<string>(url, null);

            return response;

        }

        /// <summary>
        /// Forward cho nhan vien khac delivery.
        /// </summary>
        /// <param name="mailerId">Mailer cap nhat</param>
        /// <param name="employeeId">Employee se delivery</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> ForwardMailerAsync(string mailerId, string employeeId)
        {
            var url = BELLENOUrls.ForwardMailerUrls + mailerId + "&txtEmployeeID=" + employeeId;
            var response = await ApiManageRepository.Instance.PostData<string>(url, null);

            return response;

        }

        /// <summary>
        /// Lấy về danh sách status
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<StatusDataContract>>> LoadStatusAsync()
        {
            var response = new DataResponse<List<StatusDataContract>>();
            var url = BELLENOUrls.GetValueListStatus;

            response = await ApiManageRepository.Instance.PostData<List<StatusDataContract>>(url, null);

            return response;
        }

        public async Task<DataResponse<List<ValueListCBX>>> LoadCODTypeAsync()
        {
            var response = new DataResponse<List<ValueListCBX>>();
            var url = BELLENOUrls.GetValueListCODType;

            response = await ApiManageRepository.Instance.PostData<List<ValueListCBX>>(url, null);

            return response;
        }

        public async Task<DataResponse<List<ValueListCBX>>> LoadCashPaymentAsync()
        {
            var response = new DataResponse<List<ValueListCBX>>();
            var url = BELLENOUrls.GetValueListCashPayment;

            response = await ApiManageRepository.Instance.PostData<List<ValueListCBX>>(url, null);

            return response;
        }

        /// <summary>
        /// Lấy về danh sách reason
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<ReasonDataContract>>> LoadReasonAsync()
        {
            var response = new DataResponse<List<ReasonDataContract>>();
            var url = BELLENOUrls.GetValueListReason;

            response = await ApiManageRepository.Instance.PostData<List<ReasonDataContract>>(url, null);

            return response;
        }

        /// <summary>
        /// Lay dia chi dua theo GPS
        /// de check truong hop moi don cap nhat xong status ma ko quet barcode
        /// </summary>
        /// <param name="dataObject">Toa do GPS</param>
        /// <returns></returns>
        public async Task<DataResponse<Address>> PostAddressByGPS(GPSModel dataObject)
        {
            string query = "ClientID=1&DepartmentName=area&v=1.0";
            var url = BELLENOUrls.GoogleUrls + query;
            var response = await ApiManageRepository.Instance.PostData<Address>(url, dataObject);

            return response;
        }

        /// <summary>
        /// Lấy về detail của delivery
        /// </summary>
        /// <param name="mailerId">ID của mailer</param>
        /// <param name="documentId">ID của delivery</param>
        /// <returns></returns>
        public async Task<DataResponse<DeliveryModel>> LoadDeliveryDetailAsync(string mailerId, string documentId)
        {
            var url = BELLENOUrls.GetDeliveryDetailUrls + mailerId + "&txtDeliveryID=" + documentId;
            var response = await ApiManageRepository.Instance.PostData<DeliveryModel>(url, null);

            return response;
        }

        /// <summary>
        /// Cap nhat noi dung delivery
        /// </summary>
        /// <param name="data">Object du lieu cap nhat</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostCompletedDeliveryAsync(DeliveryModel data)
        {
            var url = BELLENOUrls.PostDeliveryComplete;
            var response = await ApiManageRepository.Instance.PostData<string>(url, data);

            return response;
        }

        /// <summary>
        /// Cap nhat noi dung delivery
        /// </summary>
        /// <param name="data">Object du lieu cap nhat</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostCompletedDeliveryReturnAsync(DeliveryModel data)
        {
            var url = BELLENOUrls.PostDeliveryComplete + "&Remark=" + WebUtility.UrlEncode("return");
            var response = await ApiManageRepository.Instance.PostData<string>(url, data);

            return response;
        }

        public async Task<DataResponse<string>> PostConfirmCODAsync(CashReceiptCODModel data)
        {
            var url = BELLENOUrls.PostConfirmCOD;
            var response = await ApiManageRepository.Instance.PostData<string>(url, data);
            Base64ContentCollection base64content = new Base64ContentCollection();


            if (response.DataObject == "1")
            {
                if (data.ImageCollection != null)
                {
                    foreach (Base64ContentMailerModel model in data.ImageCollection)
                    {
                        Base64content item = new Base64content();
                        item.MailerID = data.MailerID;

                        Byte[] byteArray = Convert.FromBase64String(model.Base64Content);
                        item.Base64content1 = byteArray;
                        base64content.Add(item);
                    }

                    var responseImg = await ApiManageRepository.Instance.PostData<string>(BELLENOUrls.PostInsertMailerImage, base64content);
                }

                if (data.ImageSignatureCollection != null)
                {
                    foreach (Base64ContentMailerModel model in data.ImageSignatureCollection)
                    {
                        Base64content item = new Base64content();
                        item.MailerID = data.MailerID;

                        Byte[] byteArray = Convert.FromBase64String(model.Base64Content);
                        item.Base64content1 = byteArray;
                        base64content.Add(item);
                    }
                }

                if (data.ImageCashCollection != null)
                {
                    foreach (Base64ContentMailerModel model in data.ImageCashCollection)
                    {
                        Base64content item = new Base64content();
                        item.MailerID = data.MailerID;

                        Byte[] byteArray = Convert.FromBase64String(model.Base64Content);
                        item.Base64content1 = byteArray;
                        base64content.Add(item);
                    }
                }

            }

            return response;
        }

        /// <summary>
        /// Cap nhat hinh anh cua 1 delivery
        /// </summary>
        /// <param name="mailerId">ID mailer</param>
        /// <param name="documentId">ID document delivery</param>
        /// <param name="data">Du lieu hinh anh</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostImageDeliveryAsync(string mailerId, string documentId, byte[] data)
        {
            var url = BELLENOUrls.PostDeliveryComplete + mailerId + "&txtDeliveryID=" + documentId;
            var response = await ApiManageRepository.Instance.PostDataByte<string>(url, data);

            return response;
        }

        public async Task<DataResponse<MailerModel>> GetMailerForEdit(string mailerId)
        {
            var url = BELLENOUrls.GetMailerEditUrls + mailerId;
            var response = await ApiManageRepository.Instance.PostData<MailerModel>(url, null);

            return response;
        }

        public async Task<DataResponse<TrackingModel>> TrackingMailerAsync(string mailerId)
        {
            var url = BELLENOUrls.TrackingMailer + mailerId;
            var response = await ApiManageRepository.Instance.PostData<TrackingModel>(url, null);

            return response;
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadSumariesAsync(string type)
        {
            string query = "";

            if (type == Utils.DELIVERY)
            {
                query = BELLENOUrls.GetDeliverySummaries;
            }
            else
            {
                query = BELLENOUrls.GetReceiveSummaries;
            }
            
            var response = await ApiManageRepository.Instance.PostData<List<DBItemInfo>>(query, null);

            return response;
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadMailerDeliverySumariesAsync(string type)
        {
            string query = "";

            if (type == Utils.ReceiveCollectionSummaries)
            {
                query = BELLENOUrls.GetMailerDeliveryCollectionSummaries;
            }
            else if (type == Utils.ReceiveDocumentSummaries)
            {
                query = BELLENOUrls.GetMailerDeliveryDocumentSummaries;
            }
            else if (type == Utils.DeliveryCollectionSummaries)
            {
                query = BELLENOUrls.GetMailerDeliveryCollectionSummaries;
            }
            else if (type == Utils.DeliveryCollectionCODSummaries)
            {
                query = BELLENOUrls.GetMailerDeliveryCollectionCODSummaries;
            }
            else if (type == Utils.DeliveryDocumentSummaries)
            {
                query = BELLENOUrls.GetMailerDeliveryDocumentSummaries;
            }


            var response = await ApiManageRepository.Instance.PostData<List<DBItemInfo>>(query, null);

            return response;
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadQuickInputQuantitySumariesAsync(string type)
        {
            string query = "";

            if (type == Utils.DELIVERY)
            {
                query = BELLENOUrls.GetDeliveryRouteSummaries;
            }
            else
            {
                query = BELLENOUrls.GetReceiveRouteSummaries;
            }


            var response = await ApiManageRepository.Instance.PostData<List<DBItemInfo>>(query, null);

            return response;
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadQuickInputAmountSumariesAsync(string type)
        {
            string query = "";

            if (type == Utils.DELIVERY)
            {
                query = BELLENOUrls.GetDeliveryRouteAmountSummaries;
            }
            else
            {
                query = BELLENOUrls.GetReceiveRouteAmountSummaries;
            }


            var response = await ApiManageRepository.Instance.PostData<List<DBItemInfo>>(query, null);

            return response;
        }

        private async Task<DataResponse<List<DBItemInfo>>> LoadQuickInputBaseSumariesAsync(string type, string viewtype)
        {
            string query = "";

            if (type == Utils.DELIVERY)
            {
                if (viewtype == Utils.quicksummary)
                {
                    query = BELLENOUrls.GetDeliveryRouteSummaries;
                }

                if (viewtype == Utils.quicksummaryamount)
                {
                    query = BELLENOUrls.GetDeliveryRouteAmountSummaries;
                }
            }
            else
            {
                if (viewtype == Utils.quicksummary)
                {
                    query = BELLENOUrls.GetReceiveRouteSummaries;
                }

                if (viewtype == Utils.quicksummaryamount)
                {
                    query = BELLENOUrls.GetReceiveRouteAmountSummaries;
                }
            }


            var response = await ApiManageRepository.Instance.PostData<List<DBItemInfo>>(query, null);

            return response;
        }
        /// <summary>
        /// Load tat ca notification cua receiver
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<NotificationModel>>> GetAllReceiveNotificationAsync(int pageIndex = 0, int pageSize = 30)
        {
            string query = "?pageIndex=" + pageIndex + "&pageSize=" + pageSize;
            var url = BELLENOUrls.GetAllReceiveNotification + query;
            var response = await ApiManageRepository.Instance.PostData<List<NotificationModel>>(url, null);

            return response;
        }

        /// <summary>
        /// Load tat ca notification cua sender
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<NotificationModel>>> GetAllSendNotificationAsync(int pageIndex = 0, int pageSize = 30)
        {
            string query = "?pageIndex=" + pageIndex + "&pageSize=" + pageSize;
            var url = BELLENOUrls.GetAllSendNotification + query;
            var response = await ApiManageRepository.Instance.PostData<List<NotificationModel>>(url, null);

            return response;
        }

        /// <summary>
        /// Post hinh anh cho notification
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostNotificationImageAsync(byte[] data)
        {
            var url = BELLENOUrls.PostSaveByteImageNotification;
            var response = await ApiManageRepository.Instance.PostDataByte<string>(url, data);

            return response;
        }

        /// <summary>
        /// Post noi dung notification
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostSaveNotificationAsync(NotificationModel data)
        {
            var url = BELLENOUrls.PostSaveNotification;
            var response = await ApiManageRepository.Instance.PostData<string>(url, data);

            return response;
        }


        public async Task<DataResponse<string>> PostSaveMELNOTIXAsync(AddSGAdvancePaymentModel data)
        {
            var url = BELLENOUrls.PostSaveSGAdvancePayment;
            var response = await ApiManageRepository.Instance.PostData<string>(url, data);

            return response;
        }

        /// <summary>
        /// Lay resource cua notification
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="isReceiveView"></param>
        /// <returns></returns>
        public async Task<DataResponse<NotificationModel>> LoadNotificationDetailAsync(string documentId, bool isReceiveView)
        {
            string query = string.Format(BELLENOUrls.GetNotificationDetail, documentId, isReceiveView.ToString().ToLower());
            var response = await ApiManageRepository.Instance.PostData<NotificationModel>(query, null);

            return response;
        }

        /// <summary>
        /// post comment cua notification len server
        /// </summary>
        /// <param name="comment"></param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostCommentNotificationAsync(NotiCommentModel comment)
        {
            var url = BELLENOUrls.SaveCommentNotification;
            var response = await ApiManageRepository.Instance.PostData<string>(url, comment);

            return response;
        }

        public async Task<DataResponse<int>> GetNewNotificationCountAsync(int currentId)
        {
            string query = "?currentID=" + currentId;
            var url = BELLENOUrls.PostNewNotificationCount + query;
            var response = await ApiManageRepository.Instance.PostData<int>(url, null);

            return response;
        }

        public async Task<DataResponse<int>> GetNewNotificationMenuCountAsync()
        {
            var url = BELLENOUrls.PostNewNotificationMenuCount;
            var response = await ApiManageRepository.Instance.PostData<int>(url, null);

            return response;
        }

        public async Task<DataResponse<ConfigFilterModel>> GetFilterConfilterAsync(string functionId, string filterName)
        {
            string query = "?functionid=" + functionId + "&filtername=" + filterName;
            var url = BELLENOUrls.POSTGetConfigFilter + query;
            var response = await ApiManageRepository.Instance.PostData<ConfigFilterModel>(url, null);

            return response;
        }

        public async Task<DataResponse<List<AdvancePaymentModel>>> GetAllAdvancePaymentPreviewAsync(string txtSearch = null ,int pageIndex = 0, int pageSize = 30)
        {
            string query = "?pageIndex=" + pageIndex + "&pageSize=" + pageSize+"&txtSearch="+txtSearch;
            var url = BELLENOUrls.GetPreviewAdvancePayment + query;
            var response = await ApiManageRepository.Instance.PostData<List<AdvancePaymentModel>>(url, null);

            return response;
        }

        public async Task<DataResponse<AdvancePaymentModelDetail>> GetAdvancePaymentDetailAsync(string documentId)
        {
            string query = "?ADId=" + documentId;
            var url = BELLENOUrls.GetDetailAdvancePayment + query;
            var response = await ApiManageRepository.Instance.PostData<AdvancePaymentModelDetail>(url, null);
            return response;
        }
        public async Task<DataResponse<List<ApproveSGAdvancePaymentModel>>> GetAllSGAdvancePaymentPreviewAsync(string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            string query = "?txtSearch=" + txtSearch;
            var url = BELLENOUrls.GetPreviewSGAdvancePayment + query;
            var response = await ApiManageRepository.Instance.PostData<List<ApproveSGAdvancePaymentModel>>(url, null);
            return response;
        }

        public async Task<DataResponse<List<ApproveSGAdvancePaymentModel>>> GetAllSGAdvancePaymentEmpAsync(string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            string query = "?txtSearch=" + txtSearch;
            var url = BELLENOUrls.GetApproveSGAdvancePayment + query;
            var response = await ApiManageRepository.Instance.PostData<List<ApproveSGAdvancePaymentModel>>(url, null);
            return response;
        }

        public async Task<DataResponse<string>> ApproveMELNOTIXAsync(string documentid,string approvestatus)
        {
            string query = "?DocumentID=" + documentid+ "&ApproveStatus="+ approvestatus;
            var url = BELLENOUrls.PostApproveSGAdvancePayment + query;
            var response = await ApiManageRepository.Instance.PostData<string>(url, null);
            return response;
        }

        #region User Info
        public async Task<DataResponse<UserProfieldModel>> GetUserProfield()
        {
            var url = BELLENOUrls.GetUserProfield;
            var response = await ApiManageRepository.Instance.PostData<UserProfieldModel>(url, null);

            return response;
        }
        #endregion
        #region change pass
        public async Task<DataResponse<string>> ChangePassAsync(string oldpass, string newpass, string newpassconfirm)
        {
            string query = "?oldpassword=" + WebUtility.UrlEncode(oldpass) + "&newpassword=" + WebUtility.UrlEncode(newpass) + "&confirmpassword=" + WebUtility.UrlEncode(newpassconfirm);
            var url = BELLENOUrls.POSTChangePass + query;
            var response = await ApiManageRepository.Instance.PostData<string>(url, null);

            return response;
        }
        #endregion
    }
}
