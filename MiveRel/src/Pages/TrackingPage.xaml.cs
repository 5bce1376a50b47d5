/*
 * Code-behind for a tracking list page: it builds a TrackingVM from the device IMEI, binds it, and
 * turns the view model's error and notify events into a message box and into showing or hiding the
 * sltAdd layout. Each appearance reloads data. Search and refresh request a fresh preview, the
 * last row scrolling into view requests more, and tapping a TrackingM opens its detail page by
 * mailer and provider IDs.
 */
using System;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
    public partial class TrackingPage : ContentPage
    {
        private readonly TrackingVM _viewModel;


		public TrackingPage()
        {
            InitializeComponent();
            _viewModel = new TrackingVM(CommonHelper.GetIMEI());
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            _viewModel.ProcessDataNotify += _viewModel_ProcessDataNotify;
            BindingContext = _viewModel;
		}

        private void _viewModel_ProcessDataNotify(object sender, string message)
        {
            // Only the exact strings HideAdd and ShowAdd act on the layout; any other message is
            // ignored.
            if (message == "HideAdd")
            {
                StackLayout stackLayout = this.FindByName<StackLayout>("sltAdd");
                stackLayout.IsVisible = false;
            }else if (message == "ShowAdd")
            {
                StackLayout stackLayout = this.FindByName<StackLayout>("sltAdd");
                stackLayout.IsVisible = true;
            }
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so LoadData is called again whenever a page pushed from
            // here (AddingMailerTracking, AppInfo, TrackingDetailPage) is popped.
            _viewModel.LoadData();       
        }


        void OnAddClickInput(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AddingMailerTracking());
        }

        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadTrackingVMPreview(true, false);
        }


        private void OnInfoClick(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AppInfo());
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadTrackingVMPreview(true, false);
        }


        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            int count = _viewModel.PreviewList.Count;
            // Returns early while IsBusy is set or the list is empty, since count - 1 would be -1
            // on an empty list.
            if (_viewModel.IsBusy || count == 0)
                return;
            var item = (TrackingM)e.Item;
            // load more data
            if (e.Item == _viewModel.PreviewList[count - 1])
            {
                // Compares by reference with the last PreviewList entry, so only the last row's
                // appearance triggers the (false, true) call, unlike the (true, false) used by
                // search and refresh.
                _viewModel.LoadTrackingVMPreview(false, true);
            }
        }

        private async void SelectItem(object sender, ItemTappedEventArgs e)
        {        
            var selectedItem = e.Item as TrackingM;
            // Taps on items that are not TrackingM do nothing.
            if (selectedItem != null)
            {
                await Navigation.PushAsync(new TrackingDetailPage(selectedItem.MailerID, selectedItem.ProviderID));
            }
        }

        private void SelectedItem_Tapped(object sender, EventArgs e)
        {

        }
    }
}
