/*
 * Fetches a profile through App.Controller and exposes it as a bindable UserInfo, with IsBusy
 * showing and hiding a loading popup around the request.
 */
using System;
using API.Models;
using MiveRel.Commons;
using MiveRel.Pages;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class UserProfieldViewModel : BaseItemViewModel
    {
        private UserProfieldModel _UserInfo;
        public UserProfieldModel UserInfo
        {
            set { SetProperty(ref _UserInfo, value, "UserInfo"); }
            get { return _UserInfo; }
        }

        private bool _isBusy;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // The popup is toggled on every set, even when the value is unchanged, and before
                // the change notification is raised.
                if (value)
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                else
                    CommonHelper.HideLoadingPopup();

                SetProperty(ref _isBusy, value, "IsBusy");
            }
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        public async void LoadData()
        {
            this.IsBusy = true;
            var dataResult = await App.Controller.GetUserProfield();
            // Result handling is posted to the UI thread because UserInfo and IsBusy raise binding
            // notifications and IsBusy also drives the popup.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!dataResult.IsError)
                {
                    this.UserInfo = dataResult.Data;
                }
                else
                {
                    ErrorNotify(this, dataResult.Message);
                }
                // Cleared on both paths, so the popup closes after success or after the error
                // message.
                this.IsBusy = false;
            });
        }
    }
}
