/*
 * Code-behind for a delivery detail page that builds a DeliveryDetailViewModel from the chosen
 * delivery item, binds it, and shows any processing error it raises as a message. Taps on the page
 * are passed to the view model, or open a ListPickerExtendedPage whose selection is written back
 * through UpdateDataFromExtendedList. Picking a status can then open a COD item picker. The
 * _isExpandList flag lets only one picker open until the page appears again, and the view model is
 * disposed whenever the page disappears.
 */
using API.Models;
using System;
using MiveRel.Commons;
using MiveRel.Pages.Extensions;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
    public partial class DeliveryDetailPage : ContentPage
    {
        #region Properties

        /// <summary>
        /// Set when a picker is pushed, so repeated taps cannot stack several picker pages. It is
        /// cleared only in OnAppearing, after the picker returns.
        /// </summary>
        private bool _isExpandList;
        private DeliveryDetailViewModel _viewModel;

        #endregion Properties

        public DeliveryDetailPage(DeliveryItemViewModel detailItem)
        {
            InitializeComponent();

            // The view model gets this page as well as the item, so it can use the page in its own
            // calls.
            _viewModel = new DeliveryDetailViewModel(detailItem, this);
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            BindingContext = _viewModel;
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        #region Method

        //Method for Android
        public void DisplaySignedPictureAndroid()
        {
            _viewModel.DisplaySignedPictureAndroid();
        }

        #endregion Method

        #region Events

        private async void SignClicked(object sender, EventArgs args)
        {
            // Signing is allowed only while IsDisableDeliveryTo is true. Otherwise the tap does
            // nothing.
            if (_viewModel.IsDisableDeliveryTo)
            {
                // The file name is the MailerId followed by a timestamp in day, month, year, hour,
                // minute, second order. Two signings within the same second for the same mailer
                // get the same path.
                _viewModel.ImageSignPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/" + _viewModel.MailerId + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".jpg";
                // Every signature path created on this page is kept in the list, not just the
                // latest one.
                _viewModel.lstImageSignPath.Add(_viewModel.ImageSignPath);
                // The message carries the signature path, so the receiver of
                // "MiveRel.NativeNavigationMessage" knows where to save the image.
                MessagingCenter.Send(this, "MiveRel.NativeNavigationMessage", new NativeNavigationArgs(new SPPage(), _viewModel.ImageSignPath));
            }
        }

        private async void GetAddressClick(object sender, EventArgs args)
        {
            await _viewModel.GetAddress();
        }

        private async void OnSaveClick(object sender, EventArgs e)
        {
            // With one earlier delivery entry, the user must confirm a second attempt, and with
            // two, a third. Any other count goes straight to validation. Answering no returns
            // before anything is validated or saved.
            if (_viewModel.DeliveryInfo.Count == 1)
            {
                var result = await DisplayAlert("Xác nhận", "Xác nhận phát lần 2?", "Có", "Không");
                if (!result)
                    return;
            }
            else if (_viewModel.DeliveryInfo.Count == 2)
            {
                var result = await DisplayAlert("Xác nhận", "Xác nhận phát lần 3?", "Có", "Không");
                if (!result)
                    return;
            }
            var validateData = _viewModel.ValidateData();
            if (validateData.IsError)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, validateData.Message, this);
            }
            else
            {
                // SaveDelivery is not awaited, so this handler ends before the save finishes.
                _viewModel.SaveDelivery(this, false);
            }
        }

        private async void OnTapImageButton(object sender, EventArgs args)
        {
            await _viewModel.TakePicture();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // IsLoaded keeps the data from loading again when a picker page is popped and this
            // page reappears.
            if (!_viewModel.IsLoaded)
            {
                //Load data
                _viewModel.LoadData();
            }
            _isExpandList = false;
        }

        #region Expanded

        private void StatusStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Status);
        }

        private void ReasonStackLayout_Tapped(object sender, EventArgs e)
        {
            // The reason list opens only when the view model's check passes, so a refused tap does
            // not set the guard flag.
            if (_viewModel.CheckReasonExpand())
            {
                ExpandedList(ExtendedList.Reason);
            }
        }

        private void ProvinceStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Province);
        }

        private void DistrictStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.District);
        }

        private void WardStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Ward);
        }

        private async void ExpandedList(ExtendedList listType)
        {
            if (_isExpandList)
                return;

            _isExpandList = true;

            var data = _viewModel.GetDataExtendedList(listType);
            var extendedPage = new ListPickerExtendedPage(data.Type, data.Data, listType);
            extendedPage.ItemSelected += extendedPage_ItemSelected;
            // Pushed without animation. The guard stays set until OnAppearing runs on return.
            await Navigation.PushAsync(extendedPage, false);
        }

        private void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {
            _viewModel.UpdateDataFromExtendedList(itemSelected, type);
            // Choosing a status (the Status list) opens the COD item picker only
            // when the mailer has COD items.
            if (type == ExtendedList.Status && _viewModel.isHaveSPC())
            {
                var selectSPCPage = new SelectCODSPC(_viewModel.GetCODDetail());
                selectSPCPage.CompletedSelected += SelectSPC_CompletedSelected;
                // The push is not awaited. The chosen COD items come back through
                // CompletedSelected.
                Navigation.PushAsync(selectSPCPage);
            }
        }

        private void SelectSPC_CompletedSelected(object sender, System.Collections.Generic.List<MailerCODDetailModel> data)
        {
            _viewModel.UpdateSPC(data);
        }

        #endregion Expanded

        protected override void OnDisappearing()
        {
            _viewModel.Dispose();
            base.OnDisappearing();
        }

        #endregion Events
    }
}
