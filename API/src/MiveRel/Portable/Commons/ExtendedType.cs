/*
 * Holds fixed Vietnamese prompt texts, each reading "Choose ..." followed by one kind of item,
 * such as a service type, province, ward, employee or status. All are static readonly fields, so
 * callers read them through the class, and none can be reassigned after type initialization.
 */
namespace MiveRel.Portable.Commons
{
    // Define constant for extension function string use
    public class ExtendedType
    {
        public static readonly string SERVICE_TYPE = "Chọn loại dịch vụ";

        public static readonly string MAILER_TYPE = "Chọn loại bưu phẩm";

        public static readonly string CUSTOMER_TYPE = "Chọn khách hàng";

        public static readonly string POSTOFFICE_RECEIVE_TYPE = "Chọn nơi đến";

        public static readonly string PROVINCE_TYPE = "Chọn tỉnh/TP";

        public static readonly string DISTRICT_TYPE = "Chọn quận/huyện";

        public static readonly string WARD_TYPE = "Chọn xã/phường";

        public static readonly string EMPLOYEE_TYPE = "Chọn nhân viên";

        public static readonly string STATUS_TYPE = "Chọn trạng thái";

        public static readonly string REASON_TYPE = "Chọn lý do";

        public static readonly string PRODUCT_TYPE = "Chọn loại hàng";

        public static readonly string COD_TYPE = "Chọn loại COD";

        public static readonly string CASH_PAYMENT_TYPE = "Chọn loại tạm ứng";

        public static readonly string PRTYPE_TYPE = "Chọn lý do tạm ứng";

        /// <summary>
        /// Differs from SERVICE_TYPE: this text asks for a service itself, that one for a kind of
        /// service.
        /// </summary>
        public static readonly string SERVICE = "Chọn dịch vụ";

        public static readonly string PROVIDER_TYPE = "Chọn đơn vị chuyển phát";

        /// <summary>
        /// Every field is static, so an instance built here carries no data of its own.
        /// </summary>
        public ExtendedType() { }
    }
}
