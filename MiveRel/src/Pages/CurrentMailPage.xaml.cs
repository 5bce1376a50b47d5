/*
 * Shows the current mail list through its own CurrentMailViewModel and sends user actions to it.
 * Each appearance reloads data, while refresh and search reload the preview. Tapping a row flips
 * its selection flag. Scrolling to the last row loads more. The options flow asks for
 * confirmation, lets the user pick an employee from the current post office, delivers the mail to
 * that employee and then refreshes the list.
 */
using System.Linq;
using MiveRel.ViewModels;
using Xamarin.Forms;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Pages.Extensions;

namespace MiveRel.Pages
{
	public partial class CurrentMailPage : ContentPage
	{
		private readonly CurrentMailViewModel _viewModel;
		public CurrentMailPage ()
		{
			InitializeComponent();
			_viewModel = new CurrentMailViewModel();
			// Subscribed before any load, so errors from LoadData in OnAppearing reach the user as
			// a message.
			_viewModel.ProcessDataError += _viewModel_ProcessDataError;
			BindingContext = _viewModel;
		}
		private void _viewModel_ProcessDataError(object sender, string error){
			CommonHelper.ShowMessage (GlobalParameter.ERROR_CAPTION_STRING, error, this);
		}
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// Runs on every appearance, including the return from the employee picker or the
			// filter page.
			_viewModel.LoadData ();
		}
		private void OnRefreshClick(object sender, System.EventArgs e){
			_viewModel.LoadReceiveMailerPreview(true);
		}
		void Selected_ItemTapped (object sender, ItemTappedEventArgs e)
		{
			var item = e.Item as CurrentMailItemViewModel;

			// Flips the flag between 0 and 1: 0 becomes 1, and 1 becomes (1+1)%2 = 0.
			item.IsSelected = (short)((item.IsSelected + 1) % 2);
		}
		private async void OnOptionsClick(object sender, System.EventArgs e){
			var menuItem = sender as ToolbarItem;
			if (menuItem != null) {
				var priority = menuItem.Priority;
				var title = menuItem.Text;

				var isWorking = await DisplayAlert ("Xác nhận", title, "Có", "Không");
				if (isWorking) {
					var listEmployees = await _viewModel.BuildEmployeesList (CenterController.UserLogin.CURRENT_POST_OFFICE_ID);
					// With an empty list there is nothing to pick, so a notice is shown instead of
					// the picker.
					if (listEmployees.Count > 0) {
						ListPickerExtendedPage extendedPage = new ListPickerExtendedPage (ExtendedType.EMPLOYEE_TYPE, listEmployees, ExtendedList.SELECT_EMPLOYEE_DELIVERY);
						// The picker reports the chosen employee through this handler, which
						// performs the delivery.
						extendedPage.ItemSelected += SelectEmployee_ItemSelected;
						await Navigation.PushAsync (extendedPage);
					
					} else {
					
						CommonHelper.ShowMessage (GlobalParameter.NOTIFY_CAPTION_STRING, "Không thể lấy thông tin nhân viên", this);
					}
				}
			}
		}

		private async void SelectEmployee_ItemSelected(object sender, string itemSelected, ExtendedList type){
		
			// Only the text before the first separator is used as the id, so "E01<separator>Name"
			// gives "E01".
			var employeeId = itemSelected.Split (GlobalParameter.SPLIT_EMPLOYEE_CHARACTER).First (); //Get the first item of the split string

			var result = await _viewModel.DeliveryMailerAsync (employeeId);
			// A non-empty result is shown as an error, and the list is refreshed in either case.
			if (!string.IsNullOrEmpty (result)) {
				CommonHelper.ShowMessage (GlobalParameter.ERROR_CAPTION_STRING, result, this);
			}
			_viewModel.LoadReceiveMailerPreview (true);
		
		}
		private void OnTapSearchButton(object sender, System.EventArgs args){
			_viewModel.LoadReceiveMailerPreview(true);
		}

		private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e){
			var listItems = _viewModel.PreviewList;
			var count = _viewModel.PreviewList.Count;
			// Skipped while a load is running, so repeated appearances don't start overlapping
			// loads.
			if (_viewModel.IsBusy || count == 0) {
				return;
			}
			var currentRow = (CurrentMailItemViewModel)e.Item;
			// Compares by reference with the last row, so only the last row reaching the screen
			// requests the next page.
			if (currentRow == listItems [count - 1]) {
				//load more
				_viewModel.LoadReceiveMailerPreview(false, true);	
			}
		}
		async void OnFilterClickInput(object sender, System.EventArgs e){
			await Navigation.PushAsync (new FilterPage ("PGBC", "VanDonTaiBuuCuc"));
		}
		void SelectedItem_Tapped(object sender, System.EventArgs e){
			var selectedItem = sender as Grid;
			// The row's view model comes from the tapped Grid's BindingContext, and it gets the
			// same toggle as Selected_ItemTapped.
			var viewModel = selectedItem.BindingContext as CurrentMailItemViewModel;

			viewModel.IsSelected = (short)((viewModel.IsSelected + 1) % 2);
		}
	}
}
