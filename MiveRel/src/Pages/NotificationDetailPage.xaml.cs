/*
 * Shows one document's detail for a document id and a receive-view flag, and refreshes it every
 * five seconds with a System.Timers timer. OnAppearing builds a fresh view model, binds it, runs
 * an initial LoadData(false, false) and starts the timer. Each tick then runs LoadData(true, true)
 * on the main thread, and OnDisappearing stops the polling.
 */
using API.Models;
using System;
using System.Linq;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public partial class NotificationDetailPage : ContentPage
    {
        #region Fields
        private string _documentId;
        private bool _isReceiveView;

        private NotificationDetailViewModel _viewModel;

        private System.Timers.Timer _timer;
        #endregion

        #region Constructors
        public NotificationDetailPage(string documentId, bool isReceiveView)
        {
            InitializeComponent();

            _documentId = documentId;
            _isReceiveView = isReceiveView;

            // The interval is 5000 ms, and Enabled = true starts the timer already here, before
            // OnAppearing assigns _viewModel.
            _timer = new System.Timers.Timer(5000);
            _timer.Elapsed += _timer_Elapsed;
            _timer.Enabled = true;
        }

        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the reload is sent to the UI thread.
            Device.BeginInvokeOnMainThread(() => _viewModel.LoadData(true, true));
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _timer.Stop();
            // Polling stops while the page is off screen and starts again in OnAppearing; the
            // timer is disposed only once the page has left the navigation stack.
            if (!Navigation.NavigationStack.Contains(this))
            {
                _timer.Dispose();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new view model and error subscription are created on every appearance, and the
            // page rebinds to it.
            _viewModel = new NotificationDetailViewModel(_documentId, _isReceiveView);
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            BindingContext = _viewModel;
            _viewModel.LoadData(false, false);

            _timer.Start();
        }
        #endregion

        #region Methods, events
        private void Send_Tapped(object sender, EventArgs e)
        {
            // Comment sending is left entirely to the view model.
            _viewModel.AddComment();
        }
        #endregion
    }
}
