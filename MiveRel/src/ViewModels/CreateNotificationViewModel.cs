/*
 * Gathers what a notification needs. The user picks a post office, which loads that office's
 * employees, then optionally picks an employee, types a subject and a text, and may take a photo.
 * The pickers show only dictionary keys, and SaveNotification turns the chosen keys back into ids.
 * Saving makes up to two calls in order: the photo upload, if there is a photo, whose returned
 * name goes into the notification, then the notification itself. Failures go out through
 * ErrorNotify and success through CompleteNotify.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    /// <summary>
    /// A new notification to a post office, or to one of its employees, with a subject, a text and
    /// an optional photo.
    /// </summary>
    public class CreateNotificationViewModel : BaseItemViewModel
    {
        #region Fields

        /// <summary>
        /// Each list maps the name shown in the picker to the id sent to the server.
        /// </summary>
        private Dictionary<string, string> _postOfficesDic = new Dictionary<string, string>();
        private Dictionary<string, string> _employeesDic = new Dictionary<string, string>();
        private string _picturePath;

        #endregion

        #region Binding

        /// <summary>
        /// Set by LoadPostOfficeService from Fill's result.
        /// </summary>
        public bool IsLoaded { get; set; }

        private string _postOffice;
        public string PostOffice
        {
            get { return _postOffice; }
            set { SetProperty(ref _postOffice, value); }
        }

        private string _employee;
        public string Employee
        {
            get { return _employee; }
            set { SetProperty(ref _employee, value); }
        }

        private string _subject;
        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        private ImageSource _pictureSource;
        public ImageSource PictureSource
        {
            get { return _pictureSource; }
            set { SetProperty(ref _pictureSource, value); }
        }

        private bool _isHasPicture;
        public bool IsHasPicture
        {
            get { return _isHasPicture; }
            set { SetProperty(ref _isHasPicture, value); }
        }

        #endregion

        #region Load

        public async Task LoadPostOfficeService()
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");
            // The office name becomes the key shown in the picker, and the office id is the value
            // sent to the server.
            IsLoaded = Fill(await App.Controller.LoadPostOfficeAsync(), _postOfficesDic, o => o.PostOfficeName, o => o.PostOfficeID);
            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// A new post office empties the employee list and the chosen employee first.
        /// </summary>
        private async Task LoadEmployees()
        {
            // Clearing first keeps the previous office's employees out of the picker and out of
            // the id lookup in SaveNotification, even if the new load fails.
            _employeesDic.Clear();
            Employee = null;

            CommonHelper.ShowLoadingPopup("Đang tải...");
            // The key joins id and name, e.g. employee E01 with name Teller shows as "E01-Teller",
            // so two employees with the same name still get distinct keys.
            Fill(await App.Controller.LoadEmployeeAsync(_postOfficesDic[PostOffice]), _employeesDic,
                    o => string.Format("{0}-{1}", o.EmployeeID, o.EmployeeName), o => o.EmployeeID);
            CommonHelper.HideLoadingPopup();
        }

        #endregion

        #region Pickers

        /// <summary>
        /// For any other list type, the result comes back with Type and Data both null.
        /// </summary>
        public ExtendedListData GetDataExtendedList(ExtendedList listType)
        {
            var result = new ExtendedListData();
            switch (listType)
            {
                case ExtendedList.PostOfficeService:
                    result.Data = _postOfficesDic.Keys.ToList();
                    result.Type = ExtendedType.POSTOFFICE_RECEIVE_TYPE;
                    break;
                case ExtendedList.MasterNumOfDeliveryMan:
                    // A blank first entry sends the notification to the whole post office.
                    result.Data = new List<string> { string.Empty }.Concat(_employeesDic.Keys).ToList();
                    result.Type = ExtendedType.EMPLOYEE_TYPE;
                    break;
            }

            return result;
        }

        public async void UpdateDataFromExtendedList(string data, ExtendedList listType)
        {
            switch (listType)
            {
                case ExtendedList.PostOfficeService:
                    // Picking the same office again keeps the chosen employee and skips the
                    // reload.
                    if (PostOffice != data)
                    {
                        PostOffice = data;
                        await LoadEmployees();
                    }
                    break;
                case ExtendedList.MasterNumOfDeliveryMan:
                    // Choosing the blank entry sets Employee to empty, which SaveNotification
                    // turns into an empty Send2User.
                    Employee = data;
                    break;
            }
        }

        #endregion

        #region Photo, save

        /// <summary>
        /// Takes a photo with the device camera; a new photo replaces the previous one.
        /// </summary>
        public async Task TakePicture()
        {
            var path = await TakePhotoAsync();
            // A null path keeps the previous photo and its preview.
            if (path != null)
            {
                _picturePath = path;
                PictureSource = ImageSource.FromFile(_picturePath);
                IsHasPicture = true;
            }
        }

        /// <summary>
        /// Checks the form, uploads the photo if there is one, then sends the notification; success
        /// is reported through ProcessDataNotify, which closes the page.
        /// </summary>
        public async void SaveNotification()
        {
            // The checks run in order, and only the first failing one is reported: an office must
            // be chosen, then a subject and a text that are not just spaces.
            string error = string.IsNullOrEmpty(PostOffice) ? GlobalParameter.POST_OFFICE_INPUT_ERROR_STRING
                    : string.IsNullOrWhiteSpace(Subject) ? GlobalParameter.TOPIC_NOTIFICATION_INPUT_ERROR_STRING
                    : string.IsNullOrWhiteSpace(Message) ? GlobalParameter.CONTENT_NOTIFICATION_INPUT_ERROR_STRING
                    : null;
            if (error != null)
            {
                ErrorNotify(this, error);
                return;
            }

            CommonHelper.ShowLoadingPopup("Đang tải...");

            // The picker keys are mapped back to ids here. Both lookups depend on the keys coming
            // from the same dictionaries the pickers showed.
            var notification = new NotificationModel
            {
                Send2BU = _postOfficesDic[PostOffice],
                Send2User = !string.IsNullOrEmpty(Employee) ? _employeesDic[Employee] : string.Empty,
                Subject = Subject,
                Message = Message
            };

            // If the file at the saved path no longer exists, it is skipped and the notification
            // is sent without a picture.
            if (!string.IsNullOrEmpty(_picturePath) && File.Exists(_picturePath))
            {
                var imageResponse = await App.Controller.PostNotificationImageAsync(File.ReadAllBytes(_picturePath));
                // If the upload fails, the notification is not sent at all.
                if (imageResponse.IsError)
                {
                    CommonHelper.HideLoadingPopup();
                    ErrorNotify(this, imageResponse.Message);
                    return;
                }
                // The server's name for the stored file goes into the notification, so the upload
                // must finish before the save call.
                notification.Picture = imageResponse.Data;
            }

            var response = await App.Controller.PostSaveNotificationAsync(notification);
            CommonHelper.HideLoadingPopup();
            if (response.IsError)
            {
                ErrorNotify(this, response.Message);
            }
            else
            {
                CompleteNotify(this, GlobalParameter.SUCCESS_MESSAGE_STRING);
            }
        }

        #endregion
    }
}
