using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using API.Models;
using Newtonsoft.Json;
using MiveRel.Portable.Models;
using System.Net;

namespace MiveRel.Portable.Commons
{
    public partial class CenterController
    {
        /// <summary>
        /// Lấy về danh sách delivery theo ngày search
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<RemainingDeliveryDataContract>>> GetRemainingDeliveryAsync(DateTime fromDate, DateTime toDate, string deliveryStatus = "", string txtSearch = "", int pageIndex = 0, int pageSize = 30)
        {
            return await GetRemainingDelivery(fromDate, toDate, deliveryStatus, txtSearch, pageIndex, pageSize);
        }

        /// <summary>
        /// Center noi bo bam vao nut acception
        /// Delivery se confirm document nay khi den lay hang
        /// </summary>
        /// <param name="mailerId">Mailer Id to accept</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> AcceptMailerAsync(string mailerId)
        {
            return await GetAcceptMailer(mailerId);
        }

        /// <summary>
        /// Center reject mailer luon
        /// </summary>
        /// <param name="mailerId">Mailer Id to reject</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> RejectMailerAsync(string mailerId)
        {
            return await GetRejectMailer(mailerId);
        }

        /// <summary>
        /// Forward cho nhan vien khac delivery.
        /// </summary>
        /// <param name="mailerId">Mailer cap nhat</param>
        /// <param name="employeeId">Employee se delivery</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> ForwardMailerAsync(string mailerId, string employeeId)
        {
            return await GetForwardMailer(mailerId, employeeId);
        }

        /// <summary>
        /// Lấy về danh sách status
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<StatusDataContract>>> LoadStatusAsync()
        {
            return await GetStatusAsync();
        }

        public async Task<DataResponse<List<ValueListCBX>>> LoadCODTypeAsync()
        {
            return await GetCODTypesAsync();
        }

        public async Task<DataResponse<List<ValueListCBX>>> LoadCashPaymentAsync()
        {
            return await GetCashPaymentTypesAsync();
        }

        /// <summary>
        /// Lấy về danh sách reason
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<ReasonDataContract>>> LoadReasonAsync()
        {
            return await GetReasonAsync();
        }

        /// <summary>
        /// Lay dia chi dua theo GPS
        /// de check truong hop moi don cap nhat xong status ma ko quet barcode
        /// </summary>
        /// <param name="dataObject">Toa do GPS</param>
        /// <returns></returns>
        public async Task<DataResponse<Address>> PostAddressByGPS(GPSModel dataObject)
        {
            return await GetAddressByGpsAsync(dataObject);
        }

        /// <summary>
        /// Lấy về detail của delivery
        /// </summary>
        /// <param name="mailerId">ID của mailer</param>
        /// <param name="documentId">ID của delivery</param>
        /// <returns></returns>
        public async Task<DataResponse<DeliveryModel>> LoadDeliveryDetailAsync(string mailerId, string documentId)
        {
            return await GetDeliveryDetailAsync(mailerId, documentId);
        }

        /// <summary>
        /// Cap nhat noi dung delivery
        /// </summary>
        /// <param name="data">Object du lieu cap nhat</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostCompletedDeliveryAsync(DeliveryModel data)
        {
            return await PostUpdateDeliveryToAsync(data);
        }

        /// <summary>
        /// Cap nhat noi dung delivery
        /// </summary>
        /// <param name="data">Object du lieu cap nhat</param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostCompletedDeliveryReturnAsync(DeliveryModel data)
        {
            return await PostUpdateDeliveryReturnAsync(data);
        }

        public async Task<DataResponse<string>> PostConfirmCODAsync(CashReceiptCODModel data)
        {
            return await PostConfirmCodAsync(data);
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
            return await PostDeliveryCaptureImageAsync(mailerId, documentId, data);
        }

        public async Task<DataResponse<MailerModel>> GetMailerForEdit(string mailerId)
        {
            return await GetMailerForEditAsync(mailerId);
        }

        public async Task<DataResponse<TrackingModel>> TrackingMailerAsync(string mailerId)
        {
            return await LoadMailerForCSQI(mailerId);
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadSumariesAsync(string type)
        {
            return await LoadDashboardSumariesAsync(type);
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadMailerDeliverySumariesAsync(string type)
        {
            return await LoadDashBoardDeliveryAsync(type);
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadQuickInputQuantitySumariesAsync(string type)
        {
            return await LoadQuickInputCountSumariesAsync(type);
        }

        /// <summary>
        /// Load tat ca notification cua receiver
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<NotificationModel>>> GetAllReceiveNotificationAsync(int pageIndex = 0, int pageSize = 30)
        {
            return await LoadReceiveViewNotification(pageIndex, pageSize);
        }

        /// <summary>
        /// Load tat ca notification cua sender
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<NotificationModel>>> GetAllSendNotificationAsync(int pageIndex = 0, int pageSize = 30)
        {
            return await LoadSendViewNotification(pageIndex, pageSize);
        }

        /// <summary>
        /// Post hinh anh cho notification
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostNotificationImageAsync(byte[] data)
        {
            return await UploadImageNotification(data);
        }

        /// <summary>
        /// Post noi dung notification
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<DataResponse<string>> PostSaveNotificationAsync(NotificationModel data)
        {
            return await UploadNotification(data);
        }


        public async Task<DataResponse<string>> PostSaveSGAdvancePaymentAsync(AddSGAdvancePaymentModel data)
        {
            return await CreateServiceAdvancePaymentAsync(data);
        }

        /// <summary>
        /// Lay resource cua notification
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="isReceiveView"></param>
        /// <returns></returns>
        public async Task<DataResponse<NotificationModel>> LoadNotificationDetailAsync(string documentId, bool isReceiveView)
        {
            return await GetNotificationDetailAsync(documentId, isReceiveView);
        }

        public async Task<DataResponse<int>> GetNewNotificationCountAsync(int currentId)
        {
            return await GetNewNotiCountAsync(currentId);
        }

        public async Task<DataResponse<int>> GetNewNotificationMenuCountAsync()
        {
            return await GetMenuCountNotiAsync();
        }

        public async Task<DataResponse<ConfigFilterModel>> GetFilterConfilterAsync(string functionId, string filterName)
        {
            return await GetFilterConfigAsync(functionId, filterName);
        }

        public async Task<DataResponse<List<AdvancePaymentModel>>> GetAllAdvancePaymentPreviewAsync(string txtSearch = null ,int pageIndex = 0, int pageSize = 30)
        {
            return await GetPreviewAdvancePaymentAsync(txtSearch, pageIndex, pageSize);
        }

        public async Task<DataResponse<List<ApproveSGAdvancePaymentModel>>> GetAllSGAdvancePaymentPreviewAsync(string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            return await GetAllApproveSGAdvancePaymetAsync(txtSearch, pageIndex, pageSize);
        }

        public async Task<DataResponse<List<ApproveSGAdvancePaymentModel>>> GetAllSGAdvancePaymentEmpAsync(string txtSearch = null, int pageIndex = 0, int pageSize = 30)
        {
            return await GetAllApproveSGAdvancePaymetEmpAsync(txtSearch, pageIndex, pageSize);
        }

        public async Task<DataResponse<string>> ApproveSGAdvancePaymentAsync(string documentid,string approvestatus)
        {
            return await PostApproveSGAdvancePaymentAsync(documentid, approvestatus);
        }

        #region User Info
        public async Task<DataResponse<UserProfieldModel>> GetUserProfield()
        {
            return await GetUserProfieldAsync();
        }
        #endregion
        #region change pass
        public async Task<DataResponse<string>> ChangePassAsync(string oldpass, string newpass, string newpassconfirm)
        {
            return await ChangePassUser(oldpass, newpass, newpassconfirm);
        }
        #endregion
    }
}
