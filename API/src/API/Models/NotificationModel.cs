/*
 * Models a notification sent to a user or unit, with subject, message, due date, read state,
 * picture and a comment list. Both the notification and its comments are list rows that inherit
 * ListBaseModel.
 */
using System;  
using System.Collections.Generic;  

namespace API.Models
{
	/// <summary>
	/// NotificationModel
	/// </summary>
	public class NotificationModel : ListBaseModel
	{
        /// <summary>
        /// The base constructor sets the list flags first. ListComments then starts empty, so a
        /// notification without comments carries an empty list instead of null.
        /// </summary>
        public NotificationModel()
        {
            ListComments = new List<NotiCommentModel>();
        }
        /// <summary>
        /// Each notification has both a string DocumentID and an int ID, and NotiCommentModel also
        /// carries a DocumentID.
        /// </summary>
        public string DocumentID { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string Send2User { get; set; }
        public string Send2BU { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public DateTime DueDate { get; set; }
        public bool Stop { get; set; }
        public string Status { get; set; }
        public string Picture { get; set; }
        public string Avatar { get; set; }
        public int ID { get; set; }
        public bool IsRead { get; set; }
        public List<NotiCommentModel> ListComments { get; set; }
    }
    /// <summary>
    /// NotiCommentModel
    /// </summary>
    public class NotiCommentModel : ListBaseModel
    {
        public string DocumentID { get; set; }
        public string UserID { get; set; }
        public string Comment { get; set; }
        public string Avatar { get; set; }
        public DateTime CommentTime { get; set; }
    }
}
