using System.Collections.Generic;

namespace MiveRel.Portable.Commons
{
    /// <summary>
    /// Names the list a ListPickerExtendedPage shows; a page and its view model pass the same member.
    /// </summary>
    public enum ExtendedList
    {
        #region QuickInputPage
        CUSTOMER,
        SERVICE_TYPE,
        MAILER_TYPE,
        COD_TYPE,
        POSTOFFICE_RECEIVE,
        DISTRICT,
        WARD,
        CASH_PAYMENT_TYPE,
        #endregion

        #region MailerManagementPage
        ServiceType,
        MailerType,
        Customer,
        Employee,
        CashPayment,
        PostOffice,
        #endregion

        #region DeliveryDetailPage, DeliveryReturnDetailPage
        Status,
        Reason,
        Province,
        District,
        Ward,
        #endregion

        #region Other pickers
        PostOfficeReceive,
        EmployeeList,
        ProvinceType,
        PRTYPES,
        PRODUCT_TYPES,
        SERVICES,
        PROVINDER,
        PostOfficeService,
        MasterNumOfDeliveryMan,
        SELECT_EMPLOYEE_DELIVERY,
        ex_COMBINE_EMPLOYEE
        #endregion
    }

    /// <summary>
    /// What a view model hands to ListPickerExtendedPage: the title (an ExtendedType value) and the items.
    /// </summary>
    public class ExtendedListData
    {
        public string Type { get; set; }

        public List<string> Data { get; set; }
    }
}
