/*
 * Carries a signed-in user's session details: token, identity, role flags, current post office and
 * employee, and a list of rights. The constructor creates an empty UserRightList so callers can
 * add rights straight away. Apart from the two DEFAULT_ fields, every other property starts at its
 * type default.
 */
using System.Collections.Generic;

namespace API.Models
{
	public class UserModel
	{
		/// <summary>
		/// These are public instance fields rather than constants, so each instance starts with
		/// these codes and a caller can overwrite them on that one instance.
		/// </summary>
		public string DEFAULT_SERVICE_TYPE = "PTN";
		public string DEFAULT_MAILER_TYPE = "HH";
		public UserModel()
		{
			UserRightList = new List<UserRight>();
		}

		public string Token
		{
			set;
			get;
		}

		public string UserId
		{
			get;
			set;
		}

		public string Username
		{
			get;
			set;
		}

		public string Fullname
		{
			get;
			set;
		}

		public bool IsError
		{
			get;
			set;
		}

		public bool IsAdmin
		{
			get;
			set;
		}

		public bool IsSPUser
		{
			get;
			set;
		}

		public string Message
		{
			get;
			set;
		}
		public string ConnectionName
		{
			get;
			set;
		}
		public string DashBoardLink
		{
			get;
			set;
		}
		public string Avatar
		{
			get;
			set;
		}
		public bool IsHavePushDeviceID
		{
			get;
			set;
		}
        public string CURRENT_POST_OFFICE_ID
        {
            get;
            set;
        }
        public int CURRENT_POST_OFFICE_TYPE
        {
            get;
            set;
        }
        public string CURRENT_POST_OFFICE_NAME
        {
            get;
            set;
        }
        public string CURRENT_EMPLOYEE_ID
        {
            get;
            set;
        }
        public string CURRENT_EMPLOYEE_NAME
        {
            get;
            set;
        }
        public List<UserRight> UserRightList
        {
            get;
            set;
        }
	}

}
