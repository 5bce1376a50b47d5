using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MiveRel.ViewModels;
using MiveRel.Portable.Commons;
using MiveRel.Commons;

namespace MiveRel.Pages
{
    /// <summary>
    /// Màn hình đổi mật khẩu
    /// </summary>
	public partial class ChangePasswordPage : ContentPage
	{
        /// <summary>
        /// ViewModel của màn hình
        /// </summary>
        readonly ChangePassViewModel _viewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChangePasswordPage()
        {
            InitializeComponent();
            _viewModel = new ChangePassViewModel();
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            // A ProcessDataNotify event is taken as success and simply closes the page, and its
            // message is not shown here.
            _viewModel.ProcessDataNotify += _viewModel_ProcessDataNotify;
            BindingContext = _viewModel;
        }

        /// <summary>
        /// Handle thông báo lỗi khi thực hiện tương tác với hệ thống
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="error"></param>
        void _viewModel_ProcessDataError(object sender, string error)
        {
            // Hiển thị thông báo lỗi
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        /// <summary>
        /// Handle sự kiện khi thao tác hoàn tất
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        async void _viewModel_ProcessDataNotify(object sender, string message)
        {
            // Quay về màn hình trước
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Handle sự kiện bấm nút Đổi mật khẩu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ChangePassword_Click(object sender, EventArgs e)
        {
            // All three fields must be non-empty; a null or empty value stops here with a message
            // before any comparison.
            if (string.IsNullOrEmpty(_viewModel.OldPassword) || string.IsNullOrEmpty(_viewModel.NewPassword) ||
                string.IsNullOrEmpty(_viewModel.NewPasswordConfirm))
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng nhập đầy đủ mật khẩu", this);
                return;
            }
            // String != in C# compares ordinally and is case-sensitive, so the confirmation must
            // match the new password exactly.
            if (_viewModel.NewPassword != _viewModel.NewPasswordConfirm)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Mật khẩu mới không khớp!", this);
                return;
            }

            // This is reached only when both checks above pass.
            _viewModel.ChangePass();
        }
	}
}
