/*
 * Shows one delivery item for return handling and lets the user sign, take a photo, look up an
 * address, pick status, reason and location values, and save. The constructor builds a
 * DeliveryDetailViewModel for the item, binds it to the page and routes its error event to a
 * message box. Picker pages pushed from the tap handlers send each choice back through an event
 * into the view model, and a status choice can lead to a COD selection page. Data is loaded the
 * first time the page appears, and the view model is disposed when the page disappears.
 */
using System.Collections.Generic;
using MiveRel.ViewModels;
using MiveRel.Pages.Extensions;
using Xamarin.Forms;
using System;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using MiveRel;

namespace MiveRel.Pages
{
    public partial class DeliveryReturnDetailPage : ContentPage
    {
        /// <summary>
        /// Blocks a second picker page from being pushed by repeated taps. ExpandedList sets it,
        /// and only OnAppearing clears it, once the page is shown again.
        /// </summary>
        bool _isExpandList;
        DeliveryDetailViewModel _viewModel;

        public DeliveryReturnDetailPage(DeliveryItemViewModel detailItem)
        {
            InitializeComponent();

            _viewModel = new DeliveryDetailViewModel(detailItem, this);
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            this.BindingContext = _viewModel;
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

       

        public void DisplaySignedPictureAndroid()
        {
            _viewModel.DisplaySignedPictureAndroid();
        }

        private async void SignClicked(object sender, EventArgs args)
        {
            if (_viewModel.IsDisableDeliveryTo)
            {
                // Signing runs only when IsDisableDeliveryTo is true. The file name is MailerId
                // followed by a 14-digit day, month, year, hour, minute and second stamp, so two
                // taps within one second build the same path and add it to the list twice.
                _viewModel.ImageSignPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/" + _viewModel.MailerId + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".jpg";
               
                _viewModel.lstImageSignPath.Add(_viewModel.ImageSignPath);
                // The native side receives the signature page and the target path through
                // MessagingCenter. DisplaySignedPictureAndroid is the entry point that shows the
                // result afterwards.
                MessagingCenter.Send(this, "MiveRel.NativeNavigationMessage", new NativeNavigationArgs(new SPPage(), _viewModel.ImageSignPath));
            }
        }

        private async void GetAddressClick(object sender, EventArgs args)
        {
            await _viewModel.GetAddress();
        }

        private async void OnSaveClick(object sender, EventArgs e)
        {
            // One or two recorded deliveries mean this save is the second or third attempt, so the
            // user must confirm first. Any other count, including zero, goes straight to
            // validation. Every branch validates before it saves, and a failed validation only
            // shows the message.
            if (_viewModel.DeliveryInfo.Count == 1)
            {
                var confirm = await DisplayAlert("Xác nhận", "Xác nhận phát lần 2?", "Có", "Không");
                if (confirm)
                {
                    ValidateResult validateResult = _viewModel.ValidateData();
                    if (validateResult.IsError)
                    {
                        CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, validateResult.Message, this);
                    }
                    else
                    {
                        _viewModel.SaveDelivery(this, true);
                    }
                }
            }
            else if (_viewModel.DeliveryInfo.Count == 2)
            {
                var confirm = await DisplayAlert("Xác nhận", "Xác nhận phát lần 3?", "Có", "Không");
                if (confirm)
                {
                    ValidateResult validateResult = _viewModel.ValidateData();
                    if (validateResult.IsError)
                    {
                        CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, validateResult.Message, this);
                    }
                    else
                    {
                        _viewModel.SaveDelivery(this, true);
                    }
                }
            }
            else
            {
                ValidateResult validateResult = _viewModel.ValidateData();
                if (validateResult.IsError)
                {
                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, validateResult.Message, this);
                }
                else
                {
                    _viewModel.SaveDelivery(this, true);
                }
            }
        }

        private async void OnTapImageButton(object sender, EventArgs args)
        {
            await _viewModel.TakePicture();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // IsLoaded keeps a return from a picker or signature page from loading the data again.
            if (!_viewModel.IsLoaded)
            {
                _viewModel.LoadData();
            }
            _isExpandList = false;
        }

        void StatusStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Status);
        }

        void ReasonStackLayout_Tapped(object sender, EventArgs e)
        {
            // The reason list opens only when the view model allows it, for example depending on
            // the chosen status.
            if (_viewModel.CheckReasonExpand())
            {
                ExpandedList(ExtendedList.Reason);
            }
        }

        void ProvinceStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Province);
        }

        void DistrictStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.District);
        }

        void WardStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Ward);
        }

        private async void ExpandedList(ExtendedList listType)
        {
            if (!_isExpandList)
            {
                _isExpandList = true;

                // The view model supplies the title type and the items for the requested list. The
                // picker reports the chosen item together with the same listType.
                ExtendedListData data = _viewModel.GetDataExtendedList(listType);

                ListPickerExtendedPage extendedPage = new ListPickerExtendedPage(data.Type, data.Data, listType);
                extendedPage.ItemSelected += extendedPage_ItemSelected;
                await Navigation.PushAsync(extendedPage, false);
            }

        }

        private void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {
            // The view model is updated first, so that isHaveSPC and GetCODDetail see the new
            // status.
            _viewModel.UpdateDataFromExtendedList(itemSelected, type);

            if (type == ExtendedList.Status)
            {
                if (_viewModel.isHaveSPC())
                {
                    SelectCODSPC objSelectCODSPC = new SelectCODSPC(_viewModel.GetCODDetail());
                    objSelectCODSPC.CompletedSelected += SelectSPC_CompletedSelected;
                    // The COD page reports the user's selection through CompletedSelected, which
                    // is handled by SelectSPC_CompletedSelected below.
                    Navigation.PushAsync(objSelectCODSPC);
                }
            }
        }

        private void SelectSPC_CompletedSelected(object sender, List<API.Models.MailerCODDetailModel> data)
        {
            _viewModel.UpdateSPC(data);
        }

        protected override void OnDisappearing()
        {
            // The view model is released before the base handling runs.
            _viewModel.Dispose();
            base.OnDisappearing();
        }

    }
}
