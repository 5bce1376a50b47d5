/*
 * Flat record of a user's profile: group, post office, contact details, employee identity,
 * customer link, and boolean flags including FAdm, FGroup, FSpv and FValid. It has no logic or
 * defaults, so its strings start null and its flags start false.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace API.Models
{
	public class UserProfieldModel
	{
		public string UserGroupID { get; set; }
		public string UserGroupName { get; set; }
		public string PostOfficeName { get; set; }
		public string Address { get; set; }
		public string Phone { get; set; }
		public string Avatar { get; set; }
		public string GenderName { get; set; }
		public string EmployeeID { get; set; }
		public string EmployeeName { get; set; }
		public string PostOfficeID { get; set; }
		public bool FAdm { get; set; }
		public bool FGroup { get; set; }
		public bool FSpv { get; set; }
		public bool FValid { get; set; }
		public bool IsKTCODUser { get; set; }
		public bool IsCustomerUser { get; set; }
		public string CustomerID { get; set; }
	}
}
