/*
 * Lists advance payments with search, refresh, incremental loading and drill-down. The view model
 * is the binding context and loads data each time the page appears. Search and refresh reload the
 * list. Scrolling to the last row fetches more rows, and tapping a row opens the detail page for
 * that row's document id.
 */
using API.Models;
using System;
using MiveRel.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public partial class AdvancePaymentPage : ContentPage
    {
        private readonly AdvancePaymentViewModel _viewModel;

        public AdvancePaymentPage()
        {
            InitializeComponent();
            _viewModel = new AdvancePaymentViewModel();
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

        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadSendMailerPreview(true, false);
        }

        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadSendMailerPreview(true, false);
        }

        private void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as AdvancePaymentModel;
            var documentId = item.DocumentID;
            Navigation.PushAsync(new AdvancePaymentDetailPage(documentId));
        }

        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var count = _viewModel.PreviewList.Count;
            // Runs as rows scroll into view. Nothing is requested while the view model is busy or
            // the list is empty, and the empty check keeps count - 1 from becoming -1. Only the
            // last row of the current list triggers a further load, passing (false, true) where
            // search and refresh pass (true, false).
            if (_viewModel.IsBusy || count == 0)
            {
                return;
            }
            var x = (AdvancePaymentModel)e.Item;
            if (e.Item == _viewModel.PreviewList[count - 1])
            {
                _viewModel.LoadSendMailerPreview(false, true);
            }
            
        }
    }
}
