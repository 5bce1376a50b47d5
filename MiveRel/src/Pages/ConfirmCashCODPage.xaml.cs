using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.Portable.Commons;
using API.Models;
using MiveRel.ViewModels;
using MiveRel.Commons;

namespace MiveRel.Pages
{
    /// <summary>
    /// Màn hình thứ 2 của chức năng Xác nhận tiền mặt tại Bưu cục
    /// </summary>
    public partial class ConfirmCashCODPage : ContentPage
    {
        /// <summary>
        /// Danh sách datacod được chọn
        /// </summary>
        List<MailerCODDelivery> _data;

        /// <summary>
        /// Viewmodel tương ứng cho màn hình
        /// </summary>
        ConfirmCashCODViewModel _viewModel = new ConfirmCashCODViewModel();
             
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public ConfirmCashCODPage(List<MailerCODDelivery> data, int total, int selectionTotal, decimal totalAmount, decimal totalSelectionAmount)
        {            
            InitializeComponent();
            _data = data;
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            // Set binding context cho trang
            BindingContext = _viewModel;
            // The counters are copied once from CashCODPage as they stood when Lưu was pressed,
            // and they are not recalculated from _data here.
            _viewModel.Total = total;
            _viewModel.SelectionTotal = selectionTotal;
            _viewModel.TotalAmount = totalAmount;
            _viewModel.TotalSelectionAmount = totalSelectionAmount;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
           
        }
        /// <summary>
        /// Handle sự kiện hiển thị thông báo khi có lỗi xảy ra
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="error"></param>
        void _viewModel_ProcessDataError(object sender, string error)
        {
            // Hiển thị thông báo lỗi
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        /// <summary>
        /// Chuyển chữ sang kiểu in hoa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserNameTextChanged(object sender, TextChangedEventArgs e)
        {
            // ToUpper uses the current culture. Empty text is skipped, so clearing the field
            // leaves the last value in UserId.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                _viewModel.UserId = e.NewTextValue.ToUpper();
            }
        }

        /// <summary>
        /// Hiển thị hình Check
        /// </summary>
        public void DisplaySignedPictureAndroid()
        {
            _viewModel.DisplaySignedPictureAndroid();
        }

        /// <summary>
        /// Hiển thị màn hình ký nhận
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private async void SignClicked(object sender, EventArgs args)
        {
            // Each press builds a new file path under the Personal folder, named from the time
            // down to the second. The path is also added to lstImageSignPath, so repeated signing
            // keeps every earlier path.
            _viewModel.ImageSignPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/SignCOD" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".jpg";
            _viewModel.lstImageSignPath.Add(_viewModel.ImageSignPath);
            // The signature screen opens natively through MessagingCenter. The receiver must
            // subscribe with sender type ConfirmCashCODPage and the key
            // "MiveRel.NativeNavigationMessage", or nothing opens.
            MessagingCenter.Send<ConfirmCashCODPage, NativeNavigationArgs>(this, "MiveRel.NativeNavigationMessage", new NativeNavigationArgs(new SPPage(), _viewModel.ImageSignPath));
        }

        /// <summary>
        /// Handle xử lưu khi bấm nút Lưu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void OnSaveClick(object sender, EventArgs e)
        {
            // Không cho bấm khi đang trong quá trình xử lý
            if (!_viewModel.IsBusy)
            {  
                // The page closes only when CompleteConfirm returns true; otherwise it stays open
                // with the same selection.
                var check = await _viewModel.CompleteConfirm(_data);
                if (check)
                {
                    // Quay về màn hình trước
                    await Navigation.PopAsync();
                }
            }
        }

        protected override void OnDisappearing()
        {
            // The view model is disposed on every disappearance of the page, before the base call.
            _viewModel.Dispose();
            base.OnDisappearing();
        }
    }
}
