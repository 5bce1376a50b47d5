using System.Collections.Generic;
using API.Models;

namespace MiveRel.Portable.Models
{
    /// <summary>
    /// The signed-in user as the login call returns it; the app casts it to UserModel.
    /// </summary>
    public class LoginDataContract : UserModel
    {
    }

    public class ServiceTypesDataContract : ServiceTypeCBX
    {
    }

    public class MailerTypeDataContract
    {
        public string MailerTypeID { get; set; }
        public string MailerTypeName { get; set; }
    }

    public class CustomerDataContract
    {
        public string CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string ProvinceID { get; set; }
    }

    public class PostOfficeDataContract : PostOfficeCBX
    {
    }

    /// <summary>
    /// One row of the deliveries still to be made, with the shape of DeliveryList.
    /// </summary>
    public class RemainingDeliveryDataContract : DeliveryList
    {
    }

    public class StatusDataContract : ValueListCBX
    {
    }

    public class ReasonDataContract : ValueListCBX
    {
    }
}
