/*
 * Defines small flat lookup records, each pairing an ID string with a name, for countries,
 * provinces, districts, wards, post offices, employees, product types, PR types, service types,
 * services and a generic ID/Name pair. Several records also carry the ID of another record under
 * the same property name: ProvinceCBX has CountryID, DistrictCBX has ProvinceID and WardCBX has
 * DistrictID. Child rows can therefore be matched to a parent by comparing equal-named strings.
 * None of the classes holds logic, and their empty constructors leave strings null, decimals 0 and
 * flags false.
 */
namespace  API.Models
{
	/// <summary>
	/// CountryCBX
	/// </summary>
	public class CountryCBX
	{
		public CountryCBX()
		{
		}
		public string CountryID{ get;set; }
		public string CountryName{ get;set; }
	}
	/// <summary>
	/// DistrictCBX
	/// </summary>
	public class DistrictCBX
	{
		public DistrictCBX()
		{
		}
		public string DistrictID{ get;set; }
		public string DistrictName{ get;set; }
		public string ProvinceID{ get;set; }
        /// <summary>
        /// DisplayName is set separately from DistrictName, because nothing in this class builds it
        /// from the other fields, so it stays null unless the producer fills it.
        /// </summary>
        public string DisplayName { get; set; }
	}
	/// <summary>
	/// EmployeeCBX
	/// </summary>
	public class EmployeeCBX
	{
		public EmployeeCBX()
		{
		}
		public string EmployeeID{ get;set; }
		public string EmployeeName{ get;set; }
		public string DepartmentID{ get;set; }
		public string PostOfficeID{ get;set; }
	}
	/// <summary>
	/// PostOfficeCBX
	/// </summary>
	public class PostOfficeCBX
	{
		public PostOfficeCBX()
		{
		}
		public string PostOfficeID{ get;set; }
		public string PostOfficeName{ get;set; }
		public string ProvinceID{ get;set; }
		public string DistrictID{ get;set; }
	}
	/// <summary>
	/// ProductTypeCBX
	/// </summary>
	public class ProductTypeCBX
	{
		public ProductTypeCBX()
		{
		}
		public string ProductTypeID{ get;set; }
		public string ProductTypeName{ get;set; }
	}
	/// <summary>
	/// ProvinceCBX
	/// </summary>
	public class ProvinceCBX
	{
		public ProvinceCBX()
		{
		}
		public string ProvinceID{ get;set; }
		public string ProvinceName{ get;set; }
		public string CountryID{ get;set; }
	}
	/// <summary>
	/// PRTypeCBX
	/// </summary>
	public class PRTypeCBX
	{
		public PRTypeCBX()
		{
		}
		public string PRTypeID{ get;set; }
		public string PRTypeName{ get;set; }
	}
    /// <summary>
	/// ServiceCBX
	/// </summary>
	public class ServiceCBX
	{
		public ServiceCBX()
		{
		}
		public string ServiceID{ get;set; }
		public string ServiceName{ get;set; }
        /// <summary>
        /// SellingPrice and the flags below are stored values only, and no price is computed in
        /// this class.
        /// </summary>
        public decimal SellingPrice { get; set; }
        /// <summary>
        /// CalculateType is an int with no range enforced here. MailerServiceModel and
        /// MailerServiceModelSave carry a field with the same name and type.
        /// </summary>
        public int CalculateType { get; set; }
        public bool IsCalByMailerType { get; set; }
        public bool IsBP { get; set; }
        public bool IsSPC { get; set; }
        public bool IsDH { get; set; }
    }
    /// <summary>
    /// ServiceTypeCBX
    /// </summary>
    public class ServiceTypeCBX
    {
        public ServiceTypeCBX()
        {
        }
        public string ServiceTypeID { get; set; }
        public string ServiceTypeName { get; set; }
        public bool IsCODService { get; set; }
        public decimal CalculateVolumetric { get; set; }
    }
    /// <summary>
    /// ValueListCBX
    /// </summary>
    public class ValueListCBX
    {
        public ValueListCBX()
        {
        }
        /// <summary>
        /// ID and Name are free strings, so duplicate or empty IDs are not rejected.
        /// </summary>
        public string ID { get; set; }
        public string Name { get; set; }
    }
    /// <summary>
	/// WardCBX
	/// </summary>
	public class WardCBX
	{
		public WardCBX()
		{
		}
		public string WardID{ get;set; }
		public string WardName{ get;set; }
		public string DistrictID{ get;set; }
        public string DisplayName { get; set; }
	}
}
