/*
 * Holds process-wide configuration as static fields of one class: a base host, relative REST
 * endpoint paths, paging and layout numbers, filter options, colour codes and Vietnamese
 * user-facing text. No logic runs here. Values are read through the class name, and the
 * parameterised paths are composite format strings whose {n} placeholders the caller fills,
 * typically with string.Format. Static initializers run in textual order when the type is first
 * used, which matters for the alias fields that copy another field's value. Most fields are not
 * readonly, so any code can reassign them at runtime, and every later reader sees the change.
 */
using System.Collections.Generic;

namespace MiveRel.Portable.Commons
{
    /// <summary>
    /// Every member is static, so an instance of this class carries no state of its own.
    /// </summary>
    public class GlobalParameter
    {
        #region URL
        /// <summary>
        /// Absolute base address ending in a slash. The endpoint constants below are relative paths
        /// and need a base before a request can be sent. As a writable static, it can be pointed at
        /// another server at startup.
        /// </summary>
        public static string HOST = "http://delivery-api.example/api/";
        /// <summary>
        /// Starts empty and is writable, so it can be filled in later. Code that reads it must cope
        /// with it still being unset.
        /// </summary>
        public static string PUSH_ID = string.Empty;
        /// <summary>
        /// Text form of zero with one fractional digit.
        /// </summary>
        public static string DECIMAL_DEFAULT_STRING = "0.0";
        /// <summary>
        /// These type keys are plain text, so exact spelling and casing matter wherever they are
        /// matched with ordinal comparison.
        /// </summary>
        public static string SUMARY_QUANTITY_TYPE_STRING = "Quantity";
        public static string SUMARY_AMOUNT_TYPE_STRING = "Amount";
        public static string SUMARY_HOME_SRCEEN_STRING = "Home";
        /// <summary>
        /// Page size in rows. As an example, with a page index that counts from 1, page 2 at size
        /// 20 would cover rows 21 to 40.
        /// </summary>
        public static int PAGE_SIZE = 20;
        public static int LIST_ITEM_HEIGHT = 80;
        public static int LIST_NOTIFICATION_ITEM_HEIGHT = 68;
        /// <summary>
        /// Separator character. Splitting "a:b" on it with string.Split yields "a" and "b".
        /// </summary>
        public static char SPLIT_EMPLOYEE_CHARACTER = ':';

        /// <summary>
        /// Display labels paired by index with FILTER_TYPES_VALUE: index 0 pairs with "day" and
        /// index 3 with "quarter". Both lists hold four entries and must keep the same length and
        /// order. The lists are mutable, so adding to one without the other breaks the pairing.
        /// </summary>
        public static List<string> FILTER_TYPES_NAME = new List<string>() { "trong ngày", "trong tuần", "trong tháng", "trong quý" };
        public static List<string> FILTER_TYPES_VALUE = new List<string>() { "day", "week", "month", "quarter" };


        /// <summary>
        /// These six fields are the only readonly ones, each a colour in #RRGGBB hex form. Unlike
        /// const values, they are read at runtime rather than copied into calling code.
        /// </summary>
        public static readonly string DOCUMENT_W_BG_HEX = "#04589E";
        public static readonly string DOCUMENT_P_BG_HEX = "#D24726";
        public static readonly string DOCUMENT_E_BG_HEX = "#237147";
        public static readonly string DOCUMENT_I_BG_HEX = "#26AE5F";
        public static readonly string ON_SCHEDULE_NEW_BOLD_HEX = "#0193AA";
        public static readonly string ON_SCHEDULE_NEW_LIGHT_HEX = "#92CDD6";

        /// <summary>
        /// Takes two values, {0} then {1}. For example, string.Format(template, 10.5, 106.7) gives
        /// latlng=10.5,106.7. Numbers format with the current culture, so a culture that uses a
        /// comma as its decimal separator would put extra commas into the query.
        /// </summary>
        public static string GOOGLE_MAP_SERVICE_URL = " http://maps.googleapis.com/maps/api/geocode/json?latlng={0},{1}&sensor=true";
        public static string LOGIN_URL = "api/systems/loginmobile";
        public static string CUSTOMER_LOGIN_URL = "api/systems/CustomerLogin";

        public static string GET_SERVICE_TYPES_URL = "api/common/GetServiceTypes";

        public static string GET_PRODUCT_TYPES_URL = "api/common/GetProductTypeCBX";
        public static string GET_PR_TYPES_SGAP_URL = "api/common/GetPRTypeSGAPCBX";
        public static string GET_SERVICES_URL = "api/common/GetServiceCBX";
        public static string GET_PROVIDER_TRACKING_URL = "api/tracking/GetProviderTrackingCBX";

        public static string GET_MAILER_TYPES_URL = "api/common/GetMailerTypeCBX";

        public static string GET_STATUS_TYPES_URL = "api/common/GetDeliveryConfirmStatusCBX";
        /// <summary>
        /// Alias that receives the reference held by GET_STATUS_TYPES_URL when initializers run.
        /// Reassigning either field afterwards leaves the other unchanged. The alias only gets a
        /// value because its source is declared above it; otherwise it would be null.
        /// </summary>
        public static string GET_DELIVERY_STATUS_URL = GET_STATUS_TYPES_URL;

        public static string GET_COD_TYPES_URL = "api/common/GetCODTypeCBX";
        public static string GET_CASH_PAYMENT_URL = "api/common/GetCashPaymentCBX";

        public static string GET_REASON_TYPES_URL = "api/common/GetReasonNoteCBX";

        public static string GET_ADDRESS_BY_GPS_URL = "api/common/GetAddressByGPS";

        /// <summary>
        /// Single-id templates. For example, string.Format(GET_CUSTOMER_URL, 7) yields
        /// api/common/GetCustomerCBX?postofficeid=7. string.Format does not URL-escape its
        /// arguments.
        /// </summary>
        public static string GET_CUSTOMER_URL = "api/common/GetCustomerCBX?postofficeid={0}";
        public static string GET_POST_OFFICE_URL = "api/common/GetPostOfficeCBX";
        public static string GET_POST_OFFICE_BY_PROVINCE_URL = "api/common/GetPostOfficeByProvinceCBX?provinceid={0}";
        public static string GET_COUNTRY_URL = "api/common/GetCountryCBX";
        public static string GET_DISTRICT_URL = "api/common/GetDistrictCBX?provinceid={0}";
        public static string GET_PROVINCE_URL = "api/common/GetProvinceCBX?countryid={0}";
        public static string GET_EMPLOYEE_URL = "api/common/GetEmployeeCBX?postofficeid={0}";
        /// <summary>
        /// Two slots: the IMEI value goes in {0} and the push device id in {1}.
        /// </summary>
        public static string GET_REGISTER_ID_URL = "api/PushService/RegisterDevice?imei={0}&pushdeviceid={1}";

        public static string GET_WARD_URL = "api/common/GetWardCBX?districtid={0}";

        public static string POST_ADD_QUICK_INPUT_URL = "api/quickinput/add";
        /// <summary>
        /// Paged list template with six slots in this order: from date, to date, customer id,
        /// search text, page index, page size. Dates come out in whatever format their ToString
        /// produces. Search text containing &amp; or spaces must be escaped before formatting,
        /// because it is inserted verbatim.
        /// </summary>
        public static string GET_ALL_QUICK_INPUT_URL = "api/quickinput/getall?fromdate={0}&todate={1}&customerid={2}&txtsearch={3}&pageindex={4}&pagesize={5}";

        public static string GET_ALL_ACCEPT_MAILER_URL = "api/Mailer/GetListAcceptMailer?fromdate={0}&todate={1}&customerid={2}&txtsearch={3}&pageindex={4}&pagesize={5}";

        public static string GET_ALL_SEND_MAILER_PREVIEW_URL = "api/SendReceive/GetSendMailerList?fromdate={0}&todate={1}&ReceiveProvince={2}&txtsearch={3}&pageindex={4}&pagesize={5}";

        /// <summary>
        /// Only five slots: no filter id sits between the dates and the search text, so the
        /// argument order differs from the six-slot templates around it.
        /// </summary>
        public static string GET_ALL_MAILER_COD_PREVIEW_URL = "api/delivery/GetRemainingCODReceipt?fromdate={0}&todate={1}&txtsearch={2}&pageindex={3}&pagesize={4}";
        /// <summary>
        /// Count variant that takes only the date range, with no search or paging arguments.
        /// </summary>
        public static string GET_REMAINING_RECEIPT_COUNT_URL = "api/delivery/GetRemainingCODReceiptCount?fromdate={0}&todate={1}";

        public static string GET_ALL_ORDER_CUSTOMER_COD_PREVIEW_URL = "api/Customer/GetCODOrderList?fromdate={0}&todate={1}&txtsearch={2}&pageindex={3}&pagesize={4}";
        public static string GET_ALL_ORDER_CUSTOMER_COD_COUNT_PREVIEW_URL = "api/Customer/GetCODOrderListCount?fromdate={0}&todate={1}&txtsearch={2}";

        public static string GET_ALL_RECEIVE_MAILER_PREVIEW_URL = "api/SendReceive/GetListReceiveMailer?fromdate={0}&todate={1}&frompo={2}&txtsearch={3}&pageindex={4}&pagesize={5}";

        public static string GET_ALL_CURRENT_MAILER_PREVIEW_URL = "api/Mailer/GetListCurrentMailer?fromdate={0}&todate={1}&statusid={2}&txtsearch={3}&pageindex={4}&pagesize={5}";

        public static string GET_REMAINING_DELIVERY_URL = "api/delivery/getremaining?fromdate={0}&todate={1}&deliverystatus={2}&txtsearch={3}&pageindex={4}&pagesize={5}";
        public static string GET_ACCEPTED_MAILER_URL = "api/delivery/AcceptMailer?mailerid={0}";
        public static string GET_REJECT_MAILER_URL = "api/delivery/RejectMailer?mailerid={0}";
        public static string GET_FORWARD_MAILER_URL = "api/delivery/SendMailerToOtherEmployee?mailerid={0}&toemployeeid={1}";
        /// <summary>
        /// Mailer id goes in {0} and document id in {1}. The upload templates further down use the
        /// same order.
        /// </summary>
        public static string GET_DELIVERY_DETAIL_URL = "api/delivery/GetMailerForConfirm?mailerid={0}&docid={1}";

        public static string GET_NOTIFICATION_DETAIL_URL = "api/notification/GetNotiDetail?documentid={0}&isReceiveView={1}";
        /// <summary>
        /// Alias resolved at type initialization, so it holds the same text as
        /// GET_NOTIFICATION_DETAIL_URL.
        /// </summary>
        public static string FIND_NOTIFICATION_URL = GET_NOTIFICATION_DETAIL_URL;

        /// <summary>
        /// These have no placeholders. Passing them through string.Format returns them unchanged,
        /// whatever arguments are given.
        /// </summary>
        public static string POST_UPDATE_DELEVERY_TO_URL = "api/delivery/complete";
        public static string POST_UPDATE_DELEVERY_RETURN_URL = "api/delivery/CompleteReturn";
        public static string POST_CONFIRM_COD_TO_URL = "api/delivery/CompleteCOD";
        public static string POST_ADD_SG_AP_URL = "api/AdvancePayment/addMELNOTIX";
        public static string POST_CREATE_NOTIFICATION_URL = "api/notification/SendNotification";

        public static string POST_CACULATE_PRICE_TO_URL = "api/common/calprice";

        public static string POST_COMMENT_NOTIFICATION_TO_URL = "api/notification/AddComment";

        public static string POST_MAILER_CACULATE_PRICE_TO_URL = "api/common/MailerCalPrice";

        public static string GET_TRACKING_MAILER_URL = "api/common/tracking?mailerid={0}";
        /// <summary>
        /// Alias holding the tracking template, which still expects a mailer id in {0}.
        /// </summary>
        public static string GET_TRACKING_DELIVERY = GET_TRACKING_MAILER_URL;
        public static string GET_TRACKING_MAILER_PUBLIC_URL = "api/tracking/tracking?mailerid={0}&providerid={1}";

        public static string GET_DASHBOARD_SUMARY_URL = "api/Dashboard/GetSummaryMobile?type={0}";

        public static string GET_DASHBOARD_QUICK_INPUT_URL = "api/Dashboard/GetSummaryQuickInput?datetype={0}&viewtype={1}";

        public static string GET_DASHBOARD_DELIVERY_URL = "api/Dashboard/GetSummaryDelivery?type={0}";

        public static string GET_MAILER_FOR_EDIT_URL = "api/Mailer/GetMailerForEdit?mailerid={0}";
        public static string POST_DELIVERY_CAPTURE_IMAGE_URL = "api/delivery/uploaddeliveryimage?mailerid={0}&documentid={1}";
        public static string POST_NOTIFICATION_IMAGE_URL = "api/notification/uploadpicture";
        public static string POST_DELIVERY_SIGNING_IMAGE_URL = "api/delivery/uploadsignimage?mailerid={0}&documentid={1}";

        public static string POST_SEND_MAILER_TO_TTKT_URL = "api/SendReceive/SendMailerToTTKT";

        public static string POST_SEND_MAILER_TO_PROVINCE_URL = "api/SendReceive/SendMailerToProvince?topoid={0}";

        public static string POST_RECEIVE_MAILER_DELIVERY_URL = "api/SendReceive/ReceiveMailerAndDelivery?EmployeeDeliveryID={0}";
        /// <summary>
        /// Alias of the receive-and-delivery path. It still carries the {0} employee slot, so
        /// callers must format it like its source.
        /// </summary>
        public static string POST_RECEIVE_MAILER_TO_TTKT_URL = POST_RECEIVE_MAILER_DELIVERY_URL;

        public static string POST_DELIVERY_MAILER_URL = "api/Mailer/CreateMailerDelivery?EmployeeDeliveryID={0}";

        public static string POST_RECEIVE_MAILER_ONLY_URL = "api/SendReceive/ReceiveMailerOnly";

        public static string POST_UPDATE_MAILER_URL = "api/Mailer/UpdateMailer";

        public static string POST_IMPORT_FILE_URL = "api/Mailer/UploadExcelForImport";
        /// <summary>
        /// The {0} path is inserted raw, so spaces, backslashes or &amp; in it must be escaped
        /// first.
        /// </summary>
        public static string GET_PROCESS_IMPORT_FILE_URL = "api/Mailer/ImportExcel?excelpath={0}";

        public static string GET_GENERATE_MAILER_NO_URL = "api/common/GenerateDocID?functionid={0}";

        public static string GET_ALL_RECEVIE_NOTIFICATION_URL = "api/notification/GetNotiSendToUser?pageindex={0}&pagesize={1}";

        public static string GET_ALL_SEND_NOTIFICATION_URL = "api/notification/GetNotiByUser?pageindex={0}&pagesize={1}";

        /// <summary>
        /// One slot, maxid, filled by the caller.
        /// </summary>
        public static string GET_NEW_COUNT_NOTIFICATION_URL = "api/notification/GetNotiCountNew?maxid={0}";

        public static string GET_MENU_COUNT_NOTIFICATION_URL = "api/notification/GetNotiCount";

        public static string GET_FILTER_CONFIG_URL = "api/common/GetConfigFilter?functionid={0}&filtername={1}";

        public static string GET_ALL_ADVANCE_PAYMENT_PREVIEW_URL = "api/AdvancePayment/GetListAdvancePayment?txtsearch={0}&pageindex={1}&pagesize={2}";

        public static string GET_ALL_SG_ADVANCE_PAYMENT_PREVIEW_URL = "api/AdvancePayment/GetListSGAdvancePayment?txtsearch={0}&pageindex={1}&pagesize={2}";

        public static string GET_ALL_SG_ADVANCE_PAYMENT_EMP_URL = "api/AdvancePayment/GetListSGAdvancePaymentEmp?txtsearch={0}&pageindex={1}&pagesize={2}";

        public static string GET_ADVANCE_PAYMENT_DETAIL_URL = "api/AdvancePayment/GetListAdvancePaymentDetail?documentid={0}";
        /// <summary>
        /// Document id goes in {0} and approval status in {1}.
        /// </summary>
        public static string POST_APPROVESGAP_URL = "api/AdvancePayment/approveMELNOTIX?docid={0}&approvestatus={1}";

        public static string GET_USER_PROFIELD_URL = "api/AD/GetUserProfield";
        public static string GET_USER_CHANGE_PASS_URL = "api/AD/UserChangePass";
        /// <summary>
        /// Alias of the change-password path, with no placeholders.
        /// </summary>
        public static string POST_CHANGE_PASS_ACCOUNT_URL = GET_USER_CHANGE_PASS_URL;

        /// <summary>
        /// The report templates grow with scope depth: master takes 6 arguments, detail 8 and
        /// detail-mailer 9. Supplying fewer arguments than the highest index plus one makes
        /// string.Format throw FormatException. Extra arguments are ignored.
        /// </summary>
        public static string GET_ALL_DB_REPORT_MASTER_PREVIEW_URL = "api/DBReport/GetDBReportMaster?reportname={0}&scope={1}&time={2}&txtsearch={3}&pageindex={4}&pagesize={5}";
        public static string GET_ALL_DB_REPORT_DETAIL_PREVIEW_URL = "api/DBReport/GetDBReportDetail?reportname={0}&scope1={1}&scopevalue1={2}&scope2={3}&time={4}&txtsearch={5}&pageindex={6}&pagesize={7}";
        public static string GET_ALL_DB_REPORT_DETAIL_MAILER_PREVIEW_URL = "api/DBReport/GetDBReportDetailMailer?reportname={0}&scope1={1}&scopevalue1={2}&scope2={3}&scopevalue2={4}&time={5}&txtsearch={6}&pageindex={7}&pagesize={8}";

        public static string POST_ADD_TRACKING_MAILER_URL = "api/tracking/AddTracking";
        public static string POST_DEL_TRACKING_MAILER_URL = "api/tracking/DeleteTracking";
        /// <summary>
        /// Four slots: device id, search text, page index, page size.
        /// </summary>
        public static string GET_ALL_TRACKING_BY_DEVICE_PREVIEW_URL = "api/tracking/GetTrackingListByDevice?deviceid={0}&txtsearch={1}&pageindex={2}&pagesize={3}";
        public static string GET_CHECK_REGISTER_DEVICE_URL = "api/tracking/CheckDevice?deviceid={0}";


        #endregion

        #region Language
        /// <summary>
        /// User-facing Vietnamese messages. They are writable, so reassigning one changes the text
        /// for every later reader.
        /// </summary>
        public static string CAN_NOT_PARSE_DATA_ERROR_STRING = "Không thể xử lý dữ liệu";
        public static string CAN_NOT_FIND_DATA_ERROR_STRING = "Không thể tìm thấy dữ liệu";
        public static string CONNECT_FAILURE_ERROR_STRING = "Không thể kết nối internet";

        public static string ERROR_CAPTION_STRING = "Lỗi";
        public static string NOTIFY_CAPTION_STRING = "Thông báo";
        public static string IMEI_CAPTION_STRING = "Thông tin IMEI";
        public static string LOGIN_ERROR_STRING = "Thông tin đăng nhập không đúng!";

        public static string SUCCESS_MESSAGE_STRING = "Thành công";
        public static string WRONG_WEIGHT_MESSAGE_STRING = "Trọng lượng là một chữ số";
        public static string MAILER_NO_NULL_MESSAGE_STRING = "Vui lòng nhập số vận đơn";
        public static string MAILER_WRONG_FORMAT_MESSAGE_STRING = "Số vận đơn là ký tự A-Z và 0-9";

        public static string DELEVERY_COMPLETE_STATUS = "Đã phát";

        public static string REQUIRE_DELEVERY_TO_STRING = "Vui lòng nhập thông tin người nhận";
        public static string REQUIRE_STATUS_STRING = "Vui lòng nhập thông tin trạng thái";
        public static string REQUIRE_SIZE_WEIGHT_STRING = "Vui lòng nhập kích thước và trọng lượng của bưu kiện";

        public static string FAILED_CACULATOR_PRICE_STRING = "Có lỗi trong quá trình tính giá vui lòng kiểm tra thông tin";
        /// <summary>
        /// The embedded \n splits this message onto two lines wherever it is displayed verbatim.
        /// </summary>
        public static string FAILED_GET_LOCATION_STRING = "Không thể lấy dữ liệu GPS.\nVui lòng kiểm tra kết nối mạng và cho phép truy cập vị trí của bạn trên điện thoại!";


        public static string POST_OFFICE_INPUT_ERROR_STRING = "Vui lòng chọn bưu cục!";
        public static string EMPLOYEE_INPUT_ERROR_STRING = "Vui lòng chọn nhân viên!";
        public static string TOPIC_NOTIFICATION_INPUT_ERROR_STRING = "Vui lòng nhập chủ đề!";
        public static string CONTENT_NOTIFICATION_INPUT_ERROR_STRING = "Vui lòng nhập nội dung!";

        public static string COD_REQUIRE_ERROR_STRING = "Vui lòng thêm COD cho dịch vụ bạn đã chọn!";
        public static string CASH_PAYMENT_AMOUNT_ERROR_STRING = "Vui lòng nhập số tiền tạm ứng!";
        #endregion

        #region Title Page

        /// <summary>
        /// Page titles, kept writable like the other text fields.
        /// </summary>
        public static string LOGIN_TITLE = "Đăng nhập";
        public static string ROOT_TITLE = "Trang gốc";
        #endregion
    }
}
