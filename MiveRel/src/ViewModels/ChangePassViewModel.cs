/*
 * Lets a user change their password. Three bound fields hold the old, new and confirmed passwords,
 * and ChangePass sends all three to the app controller, then raises a completion or error
 * notification with the server's message. IsBusy ties a loading popup to the request: it is shown
 * before the call and hidden after the result is handled.
 */
using System;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class ChangePassViewModel : BaseItemViewModel
    {
        private string _oldpassword;
        private string _newpassword;
        private string _newpasswordconfirm;

        private bool _isBusy;

        public string OldPassword
        {
            get { return _oldpassword; }
            set
            {
                SetProperty(ref _oldpassword, value);
            }
        }

        public string NewPassword
        {
            get { return _newpassword; }
            set
            {
                SetProperty(ref _newpassword, value);
            }
        }
        public string NewPasswordConfirm
        {
            get { return _newpasswordconfirm; }
            set
            {
                SetProperty(ref _newpasswordconfirm, value);
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // The popup is shown or hidden on every assignment, before the stored value
                // changes, even when the new value equals the old one.
                if (value)
                {
                    Commons.CommonHelper.ShowLoadingPopup("Đang tải...");
                }
                else
                {
                    Commons.CommonHelper.HideLoadingPopup();
                }
                SetProperty(ref _isBusy, value);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and the outcome reaches the view
        /// only through CompleteNotify or ErrorNotify. The confirmation is not compared with the
        /// new password here; all three values are passed on unchanged.
        /// </summary>
        public async void ChangePass()
        {
            IsBusy = true;
            var dataResult = await App.Controller.ChangePassAsync(this.OldPassword, this.NewPassword, this.NewPasswordConfirm);
            // The notification and the popup hide are queued onto the main thread, because they
            // touch the UI.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    CompleteNotify(this, dataResult.Message);
                }
                else
                {
                    ErrorNotify(this, dataResult.Message);
                }
                IsBusy = false;
            });
        }
    }
}
