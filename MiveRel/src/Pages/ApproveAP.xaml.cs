/*
 * Lets a user review advance payment requests, select some, and approve or reject them. The view
 * model is the binding context and loads on each appearance. It is reloaded after search, refresh
 * or any confirmed approve or reject. Tapping a row toggles its selection flag, and reaching the
 * last row loads more rows.
 */
using System;
using MiveRel.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public partial class ApproveAP : ContentPage
    {
        private readonly ApproveAPViewModel _viewModel;
        public ApproveAP()
        {
            InitializeComponent();
            _viewModel = new ApproveAPViewModel();
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            BindingContext = _viewModel;
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(Portable.Commons.GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.LoadData();
        }

        private async void OnSaveClickInput(object sender, EventArgs e)
        {
            // DisplayAlert returns true only when the accept button (the third argument) is
            // pressed, so declining the confirmation changes nothing.
            bool userResponse = await DisplayAlert("Xác nhận", "Duyệt đề nghị tạm ứng?", "Có", "Không");
            if (userResponse)
            {
                string textError = string.Empty;
                // The view model returns error text, and an empty or null string counts as
                // success. The list is reloaded either way, so it is refreshed whether or not the
                // call failed.
                textError = await _viewModel.ApproveSGAdvancePaymentAsync("YES");
                if (!string.IsNullOrEmpty(textError))
                {
                    CommonHelper.ShowMessage(Portable.Commons.GlobalParameter.ERROR_CAPTION_STRING, textError, this);
                }
                _viewModel.LoadSuggestAdvancePaymentPreview(true, false);
            }
        }

        private async void OnRejectClickInput(object sender, EventArgs e)
        {
            bool userResponse = await DisplayAlert("Xác nhận", "Không duyệt đề nghị tạm ứng?", "Có", "Không");
            if (userResponse)
            {
                string textError = string.Empty;
                // Same flow as approving, but sends "NO" instead of "YES".
                textError = await _viewModel.ApproveSGAdvancePaymentAsync("NO");
                if (!string.IsNullOrEmpty(textError))
                {
                    CommonHelper.ShowMessage(Portable.Commons.GlobalParameter.ERROR_CAPTION_STRING, textError, this);
                }
                _viewModel.LoadSuggestAdvancePaymentPreview(true, false);
            }
        }

        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadSuggestAdvancePaymentPreview(true, false);
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadSuggestAdvancePaymentPreview(true, false);
        }

        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var count = _viewModel.PreviewList.Count;
            // Nothing loads while busy or empty, which keeps count - 1 from being -1. Only the
            // last row requests more, with (false, true) rather than the (true, false) used by
            // search and refresh.
            if (_viewModel.IsBusy || count == 0)
            {
                return;
            }
            var x = (ApproveAPItemVM)e.Item;
            if (e.Item == _viewModel.PreviewList[count - 1])
            {
                _viewModel.LoadSuggestAdvancePaymentPreview(false, true);
            }
        }
       
        private void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as ApproveAPItemVM;
            // Toggles IsSelected between 0 and 1: 0 becomes (0+1)%2 = 1 and 1 becomes (1+1)%2 = 0.
            // The cast back to short is needed because the addition yields an int.
            item.IsSelected = (short)((item.IsSelected + 1) % 2);
        }

        private void SelectedItem_Tapped(object sender, EventArgs e)
        {
        }
    }
}
