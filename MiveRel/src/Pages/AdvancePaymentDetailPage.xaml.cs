/*
 * Shows one advance payment document. The constructor stores the document id. Each time the page
 * appears, the view model fetches that document and the result becomes the binding context.
 * Loading errors raised by the view model appear as an error message box on this page.
 */
using API.Models;
using System;
using MiveRel.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public partial class AdvancePaymentDetailPage : ContentPage
    {
        AdvancePaymentDetailViewmodel _viewModel = new AdvancePaymentDetailViewmodel();
        string _documentId = null;
        public AdvancePaymentDetailPage(string documentId)
        {
            InitializeComponent();
            _documentId = documentId;

            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(Portable.Commons.GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        private async void LoadData()
        {
            var items = await _viewModel.LoadData(_documentId);
            // A null result leaves the previous binding context in place, so a failed reload keeps
            // what was shown before.
            if (items != null)
            {
                BindingContext = items;
            }
        }
    }
}
