/*
 * Shows a pageable, selectable list of mailers and sends the selected ones either to TTKT or to a
 * province post office. The action sheet picks the route. The province route first pushes
 * SelectMailerProvincePage and continues from its CompletedSelected callback, which stores the
 * chosen id on the view model before SendMailer runs. SendMailer asks for confirmation, calls the
 * view model and refreshes the preview list. Data is reloaded on every appearance, including a
 * return from the province or filter page.
 */
using System;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
    public partial class SendMailerPage : ContentPage
    {
        #region Members
        private readonly SendMailerViewModel _viewModel;
        #endregion

        public SendMailerPage()
        {
            InitializeComponent();

            _viewModel = new SendMailerViewModel();
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;

            this.BindingContext = _viewModel;
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.LoadData();
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadSendMailerPreview(isRefresh: true);
        }

        private void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as SendMailerItemViewModel;
            // Toggles the flag between 0 and 1: 0 becomes (0+1)%2 = 1, and 1 becomes (1+1)%2 = 0.
            item.IsSelected = (short)((item.IsSelected + 1) % 2);
        }

        // Chọn action gửi chuyến thư
        private async void OnSelectActionClick(object sender, EventArgs e)
        {
            string resultSelectAction = await DisplayActionSheet("Chọn đóng chuyến thư?", "Hủy", null, "Gửi về TTKT", "Gửi về tỉnh");

            // Cancelling or getting an empty result ends here without sending anything.
            if (resultSelectAction != "Hủy" && !string.IsNullOrEmpty(resultSelectAction))
            {
                // Any choice other than Gửi về tỉnh maps to 0, the TTKT route. The number is then
                // cast to SendMailerType.
                var option = (resultSelectAction == "Gửi về tỉnh") ? 1 : 0;
                string stringMessage = string.Empty;
                // Gửi về TTKT
                if (option == 0)
                {
                    stringMessage = "Xác nhận gửi về TTKT?";
                    SendMailer((SendMailerType)option, stringMessage);
                }
                else // Gửi về tỉnh
                {
                    stringMessage = "Xác nhận gửi về tỉnh?";
                    var selectProvincePage = new SelectMailerProvincePage();
                    selectProvincePage
                        .CompletedSelected += (s, data) =>
                        {
                            // The id is stored before SendMailer runs because SendMailer reads it
                            // from the view model on the post office route.
                            _viewModel.PostOfficeId = data;
                            SendMailer((SendMailerType)option, stringMessage);
                        };
                    await Navigation.PushAsync(selectProvincePage);
                }
            }
        }

        private async void SendMailer(SendMailerType option, string stringMessage)
        {
            bool isSendTTKT = await DisplayAlert("Xác nhận", stringMessage, "Có", "Không");

            if (!isSendTTKT) return;
            string message = string.Empty;
            // Only SendMailerType.ToPostOffice passes the stored post office id; every other type
            // sends null.
            if (option == SendMailerType.ToPostOffice)
            {
                message = await _viewModel.SendMailerAsync(option, _viewModel.PostOfficeId);
            }
            else
            {
                message = await _viewModel.SendMailerAsync(option, null);
            }

            // Any non-empty returned message is shown under the error caption. The list is
            // refreshed whether or not a message was returned.
            if (!string.IsNullOrEmpty(message)) CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, message, this);
            _viewModel.LoadSendMailerPreview(isRefresh: true);
        }

        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadSendMailerPreview(isRefresh: true);
        }

        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var itemsCount = _viewModel.PreviewList.Count;
            // Skips while a load is running and when the list is empty, where itemsCount - 1 would
            // be an invalid index.
            if (_viewModel.IsBusy || itemsCount == 0) return;

            var item = (SendMailerItemViewModel)e.Item;

            // Reaching the last item loads the next batch without a refresh, so the list grows as
            // the user scrolls.
            if (e.Item == _viewModel.PreviewList[itemsCount - 1])
            {
                _viewModel.LoadSendMailerPreview(false, true);
            }
        }

        private async void OnFilterClickInput(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FilterPage("GCTM", "GuiBuuPham"));
        }

        private void SelectedItem_Tapped(object sender, EventArgs e)
        {
            var grid = sender as Grid;
            var item = grid.BindingContext as SendMailerItemViewModel;
            item.IsSelected = (short)((item.IsSelected + 1) % 2);
        }
    }
}
