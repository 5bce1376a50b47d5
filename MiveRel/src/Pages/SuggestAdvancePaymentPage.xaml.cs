/*
 * Shows a list of advance payment suggestions that can be paged, refreshed, searched and selected
 * row by row, with SuggestAdvancePaymentViewModel as the binding context. The view model reports
 * failures through ProcessDataError, and the page shows each one as an error message. Data reloads
 * on every appearance, search and refresh force a fresh load, and scrolling to the last row asks
 * for the next page. Tapping a row toggles whether it is selected.
 */
using System;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
    public partial class SuggestAdvancePaymentPage : ContentPage
    {
        #region Members
        private readonly SuggestAdvancePaymentViewModel _viewModel;
        #endregion

        public SuggestAdvancePaymentPage()
        {
            InitializeComponent();

            _viewModel = new SuggestAdvancePaymentViewModel();
            // Subscribed in the constructor so that errors from the first LoadData in OnAppearing
            // already reach the message box.
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;

            this.BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so the list reloads after returning from AddSuggestAdvancePaymentPage.
            _viewModel.LoadData();

        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            // The message is shown with this page as its owner, under the shared error caption.
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }
        private void OnAddClickInput(object sender, EventArgs e)
        {
            // The push is not awaited, so this handler returns before the navigation finishes.
            Navigation.PushAsync(new AddSuggestAdvancePaymentPage());
        }
        /// <summary>
        /// Search uses the same forced reload as the refresh button.
        /// </summary>
        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadSuggestAdvancePaymentPreview(isRefresh: true);
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadSuggestAdvancePaymentPreview(isRefresh: true);
        }

        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var itemsCount = _viewModel.PreviewList.Count;
            // IsBusy prevents overlapping page loads. An empty list would make the last index -1.
            if (_viewModel.IsBusy || itemsCount == 0) return;

            var item = (ApproveAPItemVM)e.Item;

            // When the last item scrolls into view, the next page is requested.
            if (e.Item == _viewModel.PreviewList[itemsCount - 1])
            {
                _viewModel.LoadSuggestAdvancePaymentPreview(false, true);
            }
        }

        private void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as ApproveAPItemVM;
            // Toggles IsSelected: 0 becomes 1, and 1 becomes 0.
            item.IsSelected = (short)((item.IsSelected + 1) % 2);
        }
        private void SelectedItem_Tapped(object sender, EventArgs e)
        {
        }
    }
}
