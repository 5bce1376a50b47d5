/*
 * Defines the full mailer record and two wrappers around it. Mailer is a flat row of acceptance,
 * sender, receiver, address, dimension, weight, price, fee, tax, COD and payment fields.
 * MailerModel adds an editability flag and the related service, COD, COD detail and forwarding
 * lists. MailerInfoModel drops the flag and adds a list of delivery detail rows. The classes only
 * hold values, so every price, fee, weight and total is stored as supplied, with no calculation or
 * check between fields.
 */
using System;
using System.Collections.Generic;

namespace API.Models
{
    public class Mailer
    {
        public DateTime AcceptDate { get; set; }
        /// <summary>
        /// AcceptDate and AcceptTime are both full DateTime values, and nothing here ties the date
        /// part of the time to AcceptDate.
        /// </summary>
        public DateTime AcceptTime { get; set; }
        public string PostOfficeAcceptID { get; set; }
        public string ServiceTypeID { get; set; }
        public string MailerTypeID { get; set; }
        public string SenderID { get; set; }
        public string SenderRepresenterID { get; set; }
        public string SenderName { get; set; }
        public string SenderProvinceID{ get; set; }
        public string ReceiverID { get; set; }
        public string ReceiverRepresenterID { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiveCountryID { get; set; }
        public string ReceiveCountryName { get; set; }
        public string ReceiveProvinceID { get; set; }
        public string ReceiveProvinceName { get; set; }
        public string ReceiveDistrictID { get; set; }
        public string ReceiveDistrictName { get; set; }
        public string ReceiveWardID { get; set; }
        public string ReceiveWardName { get; set; }
        public string ReceiveQuaterID { get; set; }
        public string DetailAddress { get; set; }
        public string ReceiverAddress { get; set; }
        public string ReceiverPhone { get; set; }
        public string PaymentMethodID { get; set; }
        public string PostOfficeRecieverMoneyID { get; set; }
        public string EmployeeID { get; set; }
        /// <summary>
        /// Long, Large and Height are decimal dimensions stored alongside RealWeight, CalWeight and
        /// Weight. No volumetric or chargeable weight is derived here, so the producer has to fill
        /// each one.
        /// </summary>
        public decimal Long { get; set; }
        public decimal Large { get; set; }
        public decimal Height { get; set; }
        public decimal RealWeight { get; set; }
        public decimal CalWeight { get; set; }
        public decimal Weight { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal PriceService { get; set; }
        public decimal PriceOther { get; set; }
        public decimal PriceAdjust { get; set; }
        /// <summary>
        /// Each surcharge keeps both a percent and an amount, and the class does not check that an
        /// amount matches its percent of any base.
        /// </summary>
        public decimal FuelFeePercent { get; set; }
        public decimal FuelFeeAmount { get; set; }
        public decimal FarRegionFeePercent { get; set; }
        public decimal FarRegionFeeAmount { get; set; }
        public decimal ExternalDistanceDelivery { get; set; }
        public decimal ExternalPriceDelivery { get; set; }
        /// <summary>
        /// BefVATAmount, VATPercent, VATAmount and Amount are independent stored decimals, so a
        /// total that disagrees with its parts is not rejected here.
        /// </summary>
        public decimal BefVATAmount { get; set; }
        public decimal VATPercent { get; set; }
        public decimal VATAmount { get; set; }
        public decimal Amount { get; set; }
        public string PriceMatrixID { get; set; }
        public string MailerID { get; set; }
        public string MailerDescription { get; set; }
        public string UserGroupID { get; set; }
        public string LastUserGroupID { get; set; }
        public string ThirdpartyDocID { get; set; }
        public decimal ThirdpartyCost { get; set; }
        public string PriceType { get; set; }
        public string SealNumber { get; set; }
        public string ExtraService { get; set; }
        public string CurrentPostOfficeID { get; set; }
        public string CalculatePriceType { get; set; }
        public string SpecialInstruction { get; set; }
        public string ReceiveCompanyName { get; set; }
        public string InputType { get; set; }
        public string CODOrderID { get; set; }
        public bool IsBreakable { get; set; }
        public bool IsLiquid { get; set; }
        public string CODType { get; set; }
        public decimal CODAmount { get; set; }
        /// <summary>
        /// TotalReceipt and CashPaymentAmt default to 0 when not supplied, and that default cannot
        /// be told apart from a real zero.
        /// </summary>
        public decimal TotalReceipt { get; set; }
        public string CashPaymentID { get; set; }
        public decimal CashPaymentAmt { get; set; }
    }
    public class MailerModel
    {
        public Mailer Mailer { get; set; }
        /// <summary>
        /// The four lists are not initialized, so each is null until assigned. QuickInputModel, by
        /// contrast, creates its lists in its constructor.
        /// </summary>
        public Boolean IsEditable { get; set; }
        public List<MailerServiceModel> MailerService { get; set; }
        public List<MailerCODModel> MailerCOD { get; set; }
        public List<MailerCODDetailModel> MailerCODDetail { get; set; }
        public List<MailerForwardModel> MailerForward { get; set; }
    }

    public class MailerInfoModel
    {
        public Mailer Mailer { get; set; }
        public List<MailerServiceModel> MailerService { get; set; }
        public List<MailerCODModel> MailerCOD { get; set; }
        public List<MailerCODDetailModel> MailerCODDetail { get; set; }
        public List<MailerForwardModel> MailerForward { get; set; }
        public List<MailerDeliveryDetailInfoModel> MailerDeliveryDetail { get; set; }
    }
}
