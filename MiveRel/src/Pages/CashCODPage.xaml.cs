using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.ViewModels;
using MiveRel.Portable.Commons;
using MiveRel.Commons;

namespace MiveRel.Pages
{
    /// <summary>
    /// Màn hình chính của chức năng xác nhận COD tại Bưu cục
    /// </summary>
	public partial class CashCODPage : ContentPage
	{
       
        /// <summary>
        /// ViewModel của màn hình
        /// </summary>
        readonly CashReceiptCODViewModel _viewModel;

        /// <summary>
        /// Constructor
        /// </summary>        
        public CashCODPage()
        {
            InitializeComponent();
            _viewModel = new CashReceiptCODViewModel();
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            // Set binding context cho màn hình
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
        /// Thiết lập các thông số ban đầu khi load màn hình
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing also runs when this page shows again after ConfirmCashCODPage is popped,
            // so all counters are zeroed before LoadData refills the list.
            _viewModel.Total = 0;
            _viewModel.TotalAmount = 0;
            _viewModel.TotalSelectionAmount = 0;
            // Reset danh sách đã chọn
            _viewModel.SelectionTotal = 0;
            // Load danh sách dataitems
            _viewModel.LoadData();
        }
        /// <summary>
        /// Handle sự kiện khi bấm nút Lưu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void OnSaveClick(object sender, EventArgs e)
        {
            // Lấy danh sách các dataitem đã chọn
            var confirmCODItems = _viewModel.GetSelectedItems();
            // Kiểm tra số lượng
            if (confirmCODItems.Count > 0)
            {                
                // Chuyển sang màn hinh tiếp theo
                var pageNext = new ConfirmCashCODPage(confirmCODItems, _viewModel.Total, _viewModel.SelectionTotal, _viewModel.TotalAmount, _viewModel.TotalSelectionAmount);
                // The selection counters are cleared only after the next page's constructor has
                // copied them; clearing them earlier would pass zeros.
                _viewModel.SelectionTotal = 0;
                _viewModel.TotalSelectionAmount = 0;
                await Navigation.PushAsync(pageNext);
            }
            else
            {
                // Hiển thị thông báo yêu cầu
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING,
                   "Vui lòng chọn ít nhất một dòng trong danh sách", this);
            }
        }
        /// <summary>
        /// Handle sự kiện khi bấm nút Làm mới
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnRefreshClick(object sender, EventArgs e)
        {
            // Load lại danh sách PreviewCOD
            _viewModel.LoadSendMailerPreview(true, false);
            // After a refresh the list is rebuilt, so the selection counters below are reset to
            // zero to match it.
            _viewModel.LoadRemainingCODReceiptCount();
            // Reset danh sách đã chọn
            _viewModel.SelectionTotal = 0;
            _viewModel.TotalSelectionAmount = 0;
        }
        /// <summary>
        /// Handle sự kiện khi tap vào một dataitem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectedItem_Tapped(object sender, EventArgs e)
        {
            // The sender must be a Grid whose BindingContext is a
            // RemainingCODReceiptItemViewModel.
            var grid = sender as Grid;
            var dataItem = grid.BindingContext as RemainingCODReceiptItemViewModel;
            // Toggle trạng thái chọn
            dataItem.IsSelected = (short)((dataItem.IsSelected + 1) % 2);
            UpdateGeneralInfo(dataItem);
        }
        /// <summary>
        /// Handle sự kiện khi tap vào một dataitem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var dataItem = e.Item as RemainingCODReceiptItemViewModel;
            // Toggle trạng thái chọn
            dataItem.IsSelected = (short)((dataItem.IsSelected + 1) % 2);
            UpdateGeneralInfo(dataItem);
        }
        /// <summary>
        /// Cập nhật tổng số lượng đã chọn và tổng số tiền tương ứng
        /// </summary>
        /// <param name="dataItem">Dữ liệu được chọn</param>
        void UpdateGeneralInfo(RemainingCODReceiptItemViewModel dataItem)
        {
            // SelectionTotal and TotalSelectionAmount are running sums over the selected rows, and
            // each toggle adds or removes exactly one row and its TotalReceipt. For example,
            // selecting receipts of 50000 and 30000 gives 2 and 80000, and deselecting the first
            // leaves 1 and 30000.
            if (dataItem.IsSelected == 1)
            {
                _viewModel.SelectionTotal += 1;
                _viewModel.TotalSelectionAmount += dataItem.Mailer.TotalReceipt;
            }
            else
            {
                _viewModel.SelectionTotal -= 1;
                _viewModel.TotalSelectionAmount -= dataItem.Mailer.TotalReceipt;
            }
        }

        /// <summary>
        /// Handle sự kiện khi tiến đến cuối danh sách PreviewCOD
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {            
            var total = _viewModel.PreviewList.Count;
            if (!_viewModel.IsBusy && total > 0)
            {
                var item = (RemainingCODReceiptItemViewModel)e.Item;
                // The next batch is requested only when the last item of PreviewList comes into
                // view and no load is running, so scrolling past the end does not start
                // overlapping loads.
                if (e.Item == _viewModel.PreviewList[total - 1])
                {                    
                    _viewModel.LoadSendMailerPreview(false, true);
                }
            }
        }      
        
    }
}
