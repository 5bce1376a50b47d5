/*
 * Carries the details sent on login: user name, password, post office, connection name, device
 * IMEI, app version, platform and a debug flag that defaults to false.
 */
namespace API.Models
{ 
	/// <summary>
	/// LoginModel
	/// </summary>
	public class LoginModel
	{
		public string Username { get; set; }
        public string Password { get; set; }
        public string PostOfficeID { get; set; }
        public string ConnectionName { get; set; }
        public string IMEI { get; set; }
        public string AppVersion { get; set; }
        public bool IsDebug { get; set; }
        public string Platform { get; set; }
    }
}
