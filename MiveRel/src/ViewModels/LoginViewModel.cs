/*
 * Backs the login form. Every change to the post office, user or password recomputes CanLogin. The
 * constructor starts loading a saved post office and user from the local file "info.settings",
 * stored as "postOffice@user". LoginProcess saves those two values and sends a LoginModel carrying
 * device details. On success it replaces CenterController.UserLogin, updates the menu, registers
 * for push if needed, closes the modal page and runs the callback. On failure it shows the server
 * message.
 */
using API.Models;
using System;
using MiveRel.Commons;
using MiveRel.Pages;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class LoginViewModel : BaseItemViewModel
    {
        /// <summary>
        /// This is a plain property without change notification. It only guards LoginProcess
        /// against running twice at once.
        /// </summary>
        public bool IsBusy { get; set; }

        private string _userId;
        public string UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                SetProperty(ref _userId, value);
                TestLogin();
            }
        }
        private string _password;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetProperty(ref _password, value);
                TestLogin();
            }
        }

        private string _postOfficeId;
        public string PostOfficeId
        {
            get
            {
                return _postOfficeId;
            }
            set
            {
                SetProperty(ref _postOfficeId, value);
                TestLogin();
            }
        }

        private bool _canLogin;
        public bool CanLogin
        {
            get
            {
                return _canLogin;
            }
            set
            {
                SetProperty(ref _canLogin, value);
            }
        }

        public LoginViewModel()
        {
            //check init value
            LoadAccountConfig();
        }

        /// <summary>
        /// Started from the constructor without being awaited, so the fields may fill in after
        /// construction. A missing file or a read error is swallowed and leaves the fields empty.
        /// The password is never stored, so CanLogin stays false until it is typed.
        /// </summary>
        private async void LoadAccountConfig()
        {
            var folder = PCLStorage.FileSystem.Current.LocalStorage;
            try
            {
                var file = await folder.GetFileAsync("info.settings");
                if (file != null)
                {
                    var result = await file.ReadAllTextAsync();
                    if (!string.IsNullOrEmpty(result))
                    {
                        // Exactly two parts are required. "PO1@user1" gives PostOfficeId "PO1" and
                        // UserId "user1", while a value holding another '@' splits into three
                        // parts and is ignored.
                        string[] arrayInfo = result.Split('@');
                        if (arrayInfo.Length == 2)
                        {
                            PostOfficeId = arrayInfo[0];
                            UserId = arrayInfo[1];
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The caller does not await this, so the write runs alongside the login request. The
        /// values are saved even if login then fails.
        /// </summary>
        private async void SaveConfig()
        {
            var folder = PCLStorage.FileSystem.Current.LocalStorage;
            var file = await folder.CreateFileAsync("info.settings", PCLStorage.CreationCollisionOption.ReplaceExisting);
            string postOfficeId = this.PostOfficeId;
            string userId = this.UserId;
            var configText = string.Format("{0}@{1}", postOfficeId, userId);
            await file.WriteAllTextAsync(configText);
        }

        public async void LoginProcess(ContentPage page, Func<bool> callback)
        {
            if(!IsBusy)
            {
                CommonHelper.ShowLoadingPopup("Đang tải...");
                IsBusy = true;
                LoginModel requestLogin = new LoginModel()
                {
                    Username = this.UserId,
                    PostOfficeID = this.PostOfficeId,
                    Password = this.Password,
                    IMEI = CenterController.DeviceId,
                    AppVersion = CommonHelper.GetAppVersion(),
                    Platform = Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString(),
                };

                SaveConfig();

                // These fields are written on the existing UserLogin before the request. They are
                // replaced wholesale at 339 on success and left as set on failure.
                CenterController.UserLogin.UserId = this.UserId;
                CenterController.UserLogin.CURRENT_POST_OFFICE_ID = this.PostOfficeId;


                var response = await App.Controller.LoginAsync(requestLogin);

                var userLogin = response.Data;
                // A null Data is treated as a failed login, whatever IsError says.
                if (userLogin != null)
                {
                    CenterController.UserLogin = userLogin;

                    var menu = RootPage.MenuViewModel.Menu;
                    if (!string.IsNullOrEmpty(userLogin.Username))
                    {
                        menu.DisplayName = userLogin.Username;
                        menu.PostOfficeName = userLogin.CURRENT_POST_OFFICE_NAME;
                    }

                    //check if push notification login
                    if(!CenterController.UserLogin.IsHavePushDeviceID)
                    {
                        //register push notification device id
                        await App.Controller.RegisterPushNotificationAsync(CenterController.DeviceId, GlobalParameter.PUSH_ID);
                    }

                    // The popup and busy flag are cleared before the modal is popped and the
                    // callback runs. The callback's bool result is ignored.
                    CommonHelper.HideLoadingPopup();

                    IsBusy = false;

                    //logined
                    await RootPage.RootNavigation.PopModalAsync();
                    callback();
                }
                else
                {
                    CommonHelper.HideLoadingPopup();

                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, response.Message, page);

                    IsBusy = false;
                }
            }
        }

        private void TestLogin()
        {
            // All three fields must be non-whitespace, so for example a password of " " keeps
            // CanLogin false.
            this.CanLogin = !(string.IsNullOrWhiteSpace(_postOfficeId) || string.IsNullOrWhiteSpace(_userId) || string.IsNullOrWhiteSpace(_password));
        }
    }
}
