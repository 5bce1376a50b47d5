/*
 * String tags for filter control kinds and combobox data sources; each is matched as an exact,
 * case-sensitive string.
 */
namespace MiveRel.FilterControls
{
    /// <summary>
    /// Tags naming the kind of input a filter field uses, so a match needs the same spelling and
    /// case as these values.
    /// </summary>
    public class FControlType
    {
        public const string FDATETIME = "DATETIME";
        public const string FDATE = "DATE";
        public const string FSTRING = "STRING";
        public const string FINT = "INT";
        public const string FDECIMAL = "DECIMAL";
        public const string FCHECKBOX = "CHECKBOX";
        public const string FCBX = "CBX";
    }

    /// <summary>
    /// Compared with CBXName in FCombox.GetAdapter, where only Country, Province and District get
    /// an adapter; any other name leaves the combobox with an empty list.
    /// </summary>
    public class FComboboxType
    {
        public const string FCBX_COUNTRY = "Country";
        public const string FCBX_PROVINCE = "Province";
        public const string FCBX_DISTRICT = "District";
        public const string FCBX_WARD = "Ward";
        public const string FCBX_QUATER = "Quater";
        public const string FCBX_EMPLOYEE = "Employee";
        public const string FCBX_POSTOFFICE = "PostOffice";
        public const string FCBX_CUSTOMER = "Customer";
        public const string FCBX_SERVICETYPE = "ServiceType";
        public const string FCBX_SERVICE = "Service";
        public const string FCBX_MAILERTYPE = "MailerType";
        public const string FCBX_PRODUCTTYPE = "ProductType";
        public const string FCBX_STATUS = "Status";
        public const string FCBX_USER = "User";
        public const string FCBX_ZONE = "Zone";
    }
}
