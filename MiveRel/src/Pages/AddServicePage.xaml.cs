/*
 * Lets the user choose a service and hands the result back to whoever opened the page. Services
 * are loaded into the view model when the page appears. Tapping the service row pushes a list
 * picker page, and its selection is written back into the view model. On save, the view model
 * builds a MailerServiceModel, the page raises CompletedSelected with it and pops itself.
 */
using System;

using Xamarin.Forms;
using MiveRel.ViewModels;
using MiveRel.Portable.Commons;
using MiveRel.Commons;
using MiveRel.Pages.Extensions;
using MiveRel.Portable.Models;
using API.Models;

namespace MiveRel.Pages
{
	public partial class AddServicePage : ContentPage
	{
        public delegate void CompletedDelegate(object sender, MailerServiceModel data);

        public event CompletedDelegate CompletedSelected;

        private AddServiceViewModel _viewModel = new AddServiceViewModel();

		public AddServicePage()
		{
			InitializeComponent();

            _viewModel.ProcessDataError += _viewModel_ProcessDataError;

            BindingContext = _viewModel;
        }

        /// <summary>
        /// Set while a picker page is being pushed so repeated taps open only one; OnAppearing
        /// clears it when this page shows again after the picker closes.
        /// </summary>
        bool _isExpandList = false;
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Loading is skipped once the view model reports IsLoaded, so coming back from the
            // picker does not reload the list.
            if (!_viewModel.IsLoaded)
            {
                await _viewModel.LoadServices();
            }

            _isExpandList = false;
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            try
            {
                // With no service chosen, an error is shown and nothing is raised.
                if (string.IsNullOrEmpty(_viewModel.Service))
                {
                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng chọn dịch vụ!", this);
                    return;
                }

                var newItem = _viewModel.CreateService();
                // The page pops only when a handler is subscribed; otherwise the created model is
                // dropped and the page stays open.
                if (CompletedSelected != null)
                {
                    CompletedSelected(this, newItem);
                    Navigation.PopAsync();
                }
            }
            catch (Exception err)
            {
                // Exceptions from CreateService or from a subscriber's handler are shown here as a
                // message.
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, err.Message, this);
            }
        }

        private void ServiceStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.SERVICES);
        }

        private async void ExpandedList(ExtendedList listType)
        {
            if (_isExpandList) return;

            _isExpandList = true;

            ExtendedListData _extendedData = _viewModel.GetDataExtendedList(listType);

            var extendedPage = new ListPickerExtendedPage(_extendedData.Type, _extendedData.Data, listType);
            // The picker reports its choice through this handler, which passes it to the view
            // model along with the list type.
            extendedPage.ItemSelected += extendedPage_ItemSelected;
            await Navigation.PushAsync(extendedPage, false);
        }

        private void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {
            _viewModel.UpdateDataFromExtendedList(itemSelected, type);
        }
    }
}
