/*
 * Runs the login screen: its controls bind to a LoginViewModel, the login tap hands this page and
 * the constructor's callback to the view model, and typed user and post-office IDs are copied into
 * it in upper case. The back button shows a confirmation alert instead of navigating. If the user
 * confirms on Android, the app closes only when a modal page titled as the login page is on the
 * modal stack. A phone button emails device info when mail can be sent.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using MiveRel.ViewModels;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using System.Diagnostics;
using Lotz.Xam.Messaging;

namespace MiveRel.Pages
{
    public partial class LoginPage : ContentPage
    {
        private LoginViewModel _viewModel = new LoginViewModel();
        private Func<bool> _callback;

        public LoginPage(Func<bool> callback)
        {
            InitializeComponent();
            _callback = callback;
            this.BindingContext = _viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            ConfirmExit();
            // Returning true cancels the default back navigation and leaves the decision to the
            // alert.
            return true;
        }

        private async void ConfirmExit()
        {
            var result = await DisplayAlert(GlobalParameter.NOTIFY_CAPTION_STRING, "Bạn có muốn thoát khỏi ứng dụng?", "Có", "Không");

            if (!result)
            {
                return;
            }

            if (Device.OS == TargetPlatform.Android)
            {
                var loginPage = this.Navigation.ModalStack.FirstOrDefault(o => o.Title == GlobalParameter.LOGIN_TITLE);
                if (loginPage != null)
                {
                    DependencyService.Get<IClosed>().CloseApp();
                }
            }
        }

        private void LoginClicked(object sender, EventArgs args)
        {
            _viewModel.LoginProcess(this, _callback);
        }

        private void OnTapPhoneButton(object sender, EventArgs args)
        {
            string opName = CommonHelper.GetDeviceInfo();

            IEmailTask emailMessenger = MessagingPlugin.EmailMessenger;
            if (emailMessenger.CanSendEmail)
            {
                emailMessenger.SendEmail("registration@mail.example", "Register your phone", opName);
            }
        }

        private void UserNameTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is skipped, so clearing the field keeps the previous ID in the view
            // model.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                _viewModel.UserId = e.NewTextValue.ToUpper();
            }
        }

        private void POTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                _viewModel.PostOfficeId = e.NewTextValue.ToUpper();
            }
        }
    }
}
