/*
 * Shows a tracking web page for one mailer and lets the user reload it or delete that mailer's
 * tracking through TrackingVM. A loading popup opens on construction and on refresh and closes
 * when the web view finishes navigating.
 */
using System;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public partial class TrackingDetailPage : ContentPage
    {
        private readonly TrackingVM _viewModel;
        private String MailerID;
        public TrackingDetailPage(String mailerid,String providerid)
        {
            InitializeComponent();
            CommonHelper.ShowLoadingPopup("Đang tải...");
            // The binding context is a tracking address string built from both ids.
            BindingContext = "http://orders.example/Common/trackingmailer?mailerid=" + mailerid + "&providerid=" + providerid;
            MailerID = mailerid;
            _viewModel = new TrackingVM(CommonHelper.GetIMEI());
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            _viewModel.ProcessDataNotify += _viewModel_ProcessDataNotify;
            // Navigated hides the popup shown here and in OnRefreshClick.
            webview.Navigated += Webview_Navigated;
        }

        private void Webview_Navigated(object sender, WebNavigatedEventArgs e)
        {
            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Any notification closes the page, whatever its message.
        /// </summary>
        void _viewModel_ProcessDataNotify(object sender, string message)
        {
            Navigation.PopAsync();
        }

        void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");
            // Assigning the current URL again makes the web view reload it; this requires the
            // source to be a UrlWebViewSource.
            webview.Source = (webview.Source as UrlWebViewSource).Url;
        }

        private void OnRejectClickInput(object sender, EventArgs e)
        {
            _viewModel.DeleteMailerTracking(MailerID);
        }
    }
}
