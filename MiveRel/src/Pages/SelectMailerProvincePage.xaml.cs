/*
 * Lets the user pick a destination province and post office for a mailer, then reports the chosen
 * post office id to any subscriber of CompletedSelected and closes itself. Tapping either row
 * pushes a ListPickerExtendedPage filled from the view model, and that page's ItemSelected is
 * passed back into the view model. Province data is loaded only on the first appearance, while the
 * expand guard is cleared on every appearance.
 */
using System;
using MiveRel.Commons;
using MiveRel.Pages.Extensions;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using MiveRel.ViewModels;
using Xamarin.Forms;


namespace MiveRel.Pages
{
    public partial class SelectMailerProvincePage : ContentPage
    {
        public delegate void CompletedDelegate(object sender, string postOfficeId);

        public event CompletedDelegate CompletedSelected;
        /// <summary>
        /// Stops repeated taps from pushing a second picker. It is set when a picker is pushed and
        /// cleared only in OnAppearing, which runs again once the picker page is popped.
        /// </summary>
        private bool _isExpandList;
        private SendMailerProductViewModel _viewModel = new SendMailerProductViewModel();

        public SelectMailerProvincePage()
        {
            InitializeComponent();
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            this.BindingContext = _viewModel;
        }
        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Skips the province load when the view model already holds it, so returning from a
            // picker does not load it again.
            if (!_viewModel.IsLoaded)
            {
                await _viewModel.LoadProvinceService();
            }
            _isExpandList = false;
        }
        private void OnSaveClick(object sender, EventArgs e)
        {
            try
            {
                // The post office id is reported and the page is popped only when a post office is
                // chosen and a handler is attached. With no handler attached, the page stays open.
                if (!string.IsNullOrEmpty(_viewModel.PostOffice))
                {
                    if (CompletedSelected != null)
                    {
                        CompletedSelected(this, _viewModel.GetPostOfficeId());
                        Navigation.PopAsync();
                    }
                }
                else
                {
                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng chọn nơi đến!", this);
                }

            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }
        }

        private void ProvincesStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.ProvinceType);
        }

        private void PostOfficeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.PostOfficeReceive);
        }

        private async void ExpandedList(ExtendedList listType)
        {
            if (_isExpandList == false)
            {
                _isExpandList = true;
                var extendedData = _viewModel.GetDataExtendedList(listType);

                var extendedPage = new ListPickerExtendedPage(extendedData.Type, extendedData.Data, listType);
                extendedPage.ItemSelected += extendedPage_ItemSelected;

                await Navigation.PushAsync(extendedPage, animated:false);
            }
        }

        private void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {
            _viewModel.UpdateDataFromExtendedList(itemSelected, type);
        }
    }
}
