using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.Portable.Commons;

using MiveRel.ViewModels;
using MiveRel.Pages.Extensions;
using MiveRel.Commons;

namespace MiveRel.Pages
{
    /// <summary>
    /// Màn hình khai báo đa thanh toán
    /// </summary>
	public partial class CreateNotificationPage : ContentPage
	{      
        /// <summary>
        /// Cờ kiểm tra trạng thái mở rộng danh sách SelectPicker
        /// </summary>
        bool _isExpandList;

        CreateNotificationViewModel _viewModel = new CreateNotificationViewModel();
        
        /// <summary>
        /// Constructor
        /// </summary>
        public CreateNotificationPage()
        {
            InitializeComponent();
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            // A ProcessDataNotify event is taken as success: the message is shown and the page
            // then pops itself.
            _viewModel.ProcessDataNotify += _viewModel_ProcessDataNotify;
            BindingContext = _viewModel;
        }

        /// <summary>
        /// Handle sự kiện hiển thị thông báo khi phát sinh lỗi
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="error"></param>
        void _viewModel_ProcessDataError(object sender, string error)
        {            
            // Hiển thị thông báo lỗi
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        /// <summary>
        /// Handle sự kiện hiển thị message khi thực hiện thành công
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        async void _viewModel_ProcessDataNotify(object sender, string message)
        {          
            // Hiển thị thông báo
            CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, message, this);            
            // Kết thúc và quay lại màn hình trước đó
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Handle sự kiện thực hiện một số tác vụ sau khi giao diện đã xuất hiện
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The service list is loaded only once per page instance, so returning from the picker
            // page does not reload it.
            if (!_viewModel.IsLoaded)
            {
                await _viewModel.LoadPostOfficeService();
            }
            // This page reappears when ListPickerExtendedPage is popped, and clearing the flag
            // here is what allows a picker to open again.
            _isExpandList = false;
        }

        /// <summary>
        /// Handle sự kiện khi nút lưu được click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSaveClick(object sender, EventArgs e)
        {
            _viewModel.SaveNotification();
        }            
        
        /// <summary>
        /// Handle sự kiện khi nhấn chọn Dịch vụ bưu gửi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PostOfficeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.PostOfficeService);
        }
        
        /// <summary>
        /// Handle sự kiện khi nhấn chọn Nhân viên
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EmployeeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.MasterNumOfDeliveryMan);
        }
        /// <summary>
        /// Mở rộng giao diện cho checkbox lựa chọn
        /// </summary>
        /// <param name="listType"></param>
        async void ExpandedList(ExtendedList listType)
        {
            // The flag is set before the awaited push, so a second tap during navigation opens no
            // second picker. It stays true until OnAppearing clears it.
            if (!_isExpandList)
            {
                _isExpandList = true;
                var list = _viewModel.GetDataExtendedList(listType);
                var extendedPage = new ListPickerExtendedPage(list.Type, list.Data, listType);
                // A new picker page is created and subscribed on every open. The chosen value
                // comes back together with the list type, so one handler serves both the service
                // and the employee lists.
                extendedPage.ItemSelected += extendedPage_ItemSelected;
                await Navigation.PushAsync(extendedPage, false);                
            }
        }
        /// <summary>
        /// Hứng dữ liệu trả về từ trang mở rộng
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="itemSelected"></param>
        /// <param name="type"></param>
        void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {              
            // The list type tells the view model which field the selected text belongs to.
            _viewModel.UpdateDataFromExtendedList(itemSelected, type);
        }

        /// <summary>
        /// Handle sự kiện xử lý sự kiện chụp hình
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        async void OnTapImageButton(object sender, EventArgs args)
        {
            await _viewModel.TakePicture();
        }
	}
}
