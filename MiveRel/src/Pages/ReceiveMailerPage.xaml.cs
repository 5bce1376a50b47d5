/*
 * Shows a list of incoming mail items that the user can mark, and receives the marked batch either
 * on its own or together with entry into a delivery book. The constructor creates the view model,
 * sends its ProcessDataError messages to an error dialog and binds the page to it. Each appearance
 * calls LoadData. Refresh, search and the steps after a receive reload the preview with the flag
 * true, and reaching the last row requests another load. Receiving with the book first needs an
 * employee chosen on a separate picker page, so the chosen mode is kept in a field until that page
 * reports back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveRel.Commons;
using MiveRel.Pages.Extensions;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
    public partial class ReceiveMailerPage : ContentPage
    {
        private readonly ReceiveMailerViewModel _viewModel;
        /// <summary>
        /// Set in OnSelectActionClick and read again in SelectEmployee_ItemSelected after the
        /// picker page returns, which is why it lives on the page and not in a local.
        /// </summary>
        private ReceiveMailerType _option;
        public ReceiveMailerPage()
        {
            InitializeComponent();
            _viewModel = new ReceiveMailerViewModel();
            // Subscribed once for the page's lifetime, so any error string the view model raises
            // appears as a dialog on this page.
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            BindingContext = _viewModel;
        }
       

        void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this); 
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs each time the page shows; the list loads on the first, and the receive
            // reloads it on return from the employee picker.
            _viewModel.LoadData();
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadReceiveMailerPreview(true);
        }

        private void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var model = e.Item as ReceiveMailerItemViewModel;
            // Only rows marked selectable toggle; IsSelected is a short flag flipped by (x + 1) %
            // 2, so 0 becomes 1 and 1 becomes 0.
            if (model.IsSelectable)
                model.IsSelected = (short)((model.IsSelected + 1) % 2);

        }
        private async void OnSelectActionClick(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("Chọn nhận chuyến thư?", "Hủy", null, "Nhận thư và lên sổ phát", "Chỉ nhận thư");

            // A null result means the sheet was dismissed without a choice, and it is treated like
            // the cancel label.
            if (action == "Hủy" || String.IsNullOrEmpty(action))
            {
                return;
            }
            // Index 0 is the default, so any answer other than the receive-only label selects
            // receive with the book.
            int indx = 0;
            if (action == "Chỉ nhận thư")
            {
                indx = 1;
            }

            string content = string.Empty;
            if (indx == 0)
            {
                content = "Xác nhận nhận thư và lên sổ phát?";
                _option = ReceiveMailerType.RECEIVE_AND_WRITING_DISTRIBUTION_BOOK;
            }
            else
            {
                content = "Xác nhận chỉ nhận thư?";
                _option = ReceiveMailerType.RECEIVE_ONLY;
            }

            bool resp = await DisplayAlert("Xác nhận", content, "Có", "Không");
            if (!resp)
            {
                return;
            }
            // Receipt on this path happens only after the picker returns an employee from the
            // current post office; an empty list stops here with a notice and receives nothing.
            if (_option == ReceiveMailerType.RECEIVE_AND_WRITING_DISTRIBUTION_BOOK)
            {
                List<string> employees = await _viewModel.BuildEmployeesList( CenterController.UserLogin.CURRENT_POST_OFFICE_ID);
                if (employees.Count > 0)
                {
                    var extendedPage = new ListPickerExtendedPage(ExtendedType.EMPLOYEE_TYPE, employees,
                        ExtendedList.ex_COMBINE_EMPLOYEE);
                    extendedPage.ItemSelected += SelectEmployee_ItemSelected;
                    await Navigation.PushAsync(extendedPage);
                }
                else
                    CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, "Không thể lấy thông tin nhân viên",
                        this);
            }
            else
            {
                // Receive-only needs no employee; an error string is shown if one comes back, and
                // the preview is reloaded whether or not the call failed.
                var error = await _viewModel.ReceiveMailerAsync(_option);
                if (!String.IsNullOrEmpty(error)) 
                {
                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
                }
                _viewModel.LoadReceiveMailerPreview(true);
            }
        }
        private async void SelectEmployee_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {
            // Only the text before the first separator is passed on, so a picker entry "A<sep>B"
            // sends "A".
            string emSelected = itemSelected.Split(GlobalParameter.SPLIT_EMPLOYEE_CHARACTER).First();
            var error = await _viewModel.ReceiveMailerAsync(_option, emSelected);

            if (!String.IsNullOrEmpty(error)) 
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
            }
            _viewModel.LoadReceiveMailerPreview(true);
        }
        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadReceiveMailerPreview(true);
        }
        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

            int _count = _viewModel.PreviewList.Count;

            // Skipping while a load runs keeps repeated appearances of the last row from stacking
            // requests; an empty list also has no last row to compare.
            if ((_viewModel.IsBusy == true) || (_count == 0))
            {
                return;
            }

            var _data = (ReceiveMailerItemViewModel)e.Item;
            if (e.Item == _viewModel.PreviewList[_count - 1])
            {
                // These flags differ from the (true) used by refresh and search.
                _viewModel.LoadReceiveMailerPreview(false, true);
            }
        }


        async void OnFilterClickInput(object sender, EventArgs e)
        {
            // Opens FilterPage with two fixed keys and reads nothing back; OnAppearing runs
            // LoadData again when the user returns.
            await Navigation.PushAsync(new FilterPage("NCTM", "NhanBuuPham"));
        }

        private void SelectedItem_Tapped(object sender, EventArgs e)
        {
            // Tap handler on a row's Grid; it takes the row from the grid's binding context and
            // applies the same selectable check and toggle as Selected_ItemTapped.
            var grid = sender as Grid;

            var item = grid.BindingContext as ReceiveMailerItemViewModel;
            if (item.IsSelectable)
                item.IsSelected = (short)((item.IsSelected + 1) % 2);
        }
    }
}
