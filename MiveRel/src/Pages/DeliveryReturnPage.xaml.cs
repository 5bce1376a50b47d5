/*
 * Lists remaining deliveries from a DeliveryPageViewModel bound as the page's context. The list
 * reloads on appearing, refresh, search or a filter tap, and loads more when the last item scrolls
 * into view. Tapping an item opens its detail page, and view-model errors appear as message boxes.
 * The options gesture forwards an item through an employee picker, or offers accept or reject, and
 * then shows the view model's reply.
 */
using System;
using Xamarin.Forms;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using MiveRel.Commons;

namespace MiveRel.Pages
{
	public partial class DeliveryReturnPage : ContentPage
	{
		private readonly DeliveryPageViewModel _viewModel;

		/// <summary>
		/// Guards SelectItem so a second tap while a detail page is being pushed is ignored.
		/// </summary>
		private bool _isBusy;
		
		public DeliveryReturnPage()
		{
			this.InitializeComponent();

			this._viewModel = new DeliveryPageViewModel();

			// Subscribed before binding, so errors from the first load already reach this page.
			_viewModel.ProcessDataError += this._viewModel_ProcessDataError;

			this.BindingContext = _viewModel;
		}

		void _viewModel_ProcessDataError (object sender, string error)
		{
			CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
		}

		protected override void OnAppearing ()
		{
			this._viewModel.LoadRemaining (true);

			base.OnAppearing ();
		}

		void DeliveryList_ItemAppearing (object sender, ItemVisibilityEventArgs e)
		{
			
			var itemCount = this._viewModel.Remainings.Count;

			// Skips while a load is running so repeated ItemAppearing events don't start
			// overlapping loads, and avoids indexing an empty list.
			if (this._viewModel.IsBusy || itemCount == 0) {
				return;
			}

			var lastItem = _viewModel.Remainings [itemCount - 1];


			// Only the last loaded item triggers paging: with 20 items, index 19 appearing
			// requests the next batch.
			if (e.Item == lastItem) {
				this._viewModel.LoadRemaining (isRefresh: false, isLoadMore: true);
			}
		}

		async void OnFilterClickInput (object sender, EventArgs e)
		{
			await Navigation.PushAsync (new FilterPage ("PBPDHM", "PhatBuuPhamDH"));
		}

		void OnTapSearchButton (object sender, EventArgs args)
		{
			_viewModel.LoadRemaining (true);
		}

		void OnRefreshClick (object sender, EventArgs e)
		{
			this._viewModel.LoadRemaining (true);
		}

		void OnFilterClick (object sender, EventArgs e)
		{
			var toolbarItem = sender as ToolbarItem;

			if (toolbarItem != null) {
				// The toolbar item's Priority is the index into FILTER_TYPES_VALUE, so priorities
				// must match that table's positions.
				var value = GlobalParameter.FILTER_TYPES_VALUE [toolbarItem.Priority];

				_viewModel.FilterType = value;

				_viewModel.LoadRemaining (true);
			}
		}

		async void SelectItem (object sender, ItemTappedEventArgs e)
		{
			if (this._isBusy) {
				return;
			}

			this._isBusy = true;

			var data = e.Item as DeliveryItemViewModel;

			if (data == null) {
				return;

			}

			await Navigation.PushAsync (new DeliveryReturnDetailPage (data));

			this._isBusy = false; 
		}

		async void OnTapOptionsForward(object sender, EventArgs args)
		{
			var grid = sender as Grid;
			var data = grid.BindingContext as DeliveryItemViewModel;

			// Forwards the mailer to the employee id v picked on SelectEmployeePage, then shows
			// the returned text.
			Action<object, string> errorAction = async (s , v)=>
			{
				string error = await this._viewModel.ForwardMailer(data.MailerId, v);

				CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, error, this);
			};


			// An empty FromEmployeeId offers forwarding; otherwise the mailer can be accepted or
			// rejected.
			if (string.IsNullOrEmpty (data.FromEmployeeId)) {

				var forwardButton = "Chuyển thư";

				string action = await this.DisplayActionSheet("Bạn có muốn chuyển thư?", "Hủy", null, forwardButton);

				if (action == forwardButton) {
					var page = new SelectEmployeePage ();

					page.CompletedSelected += (s, v) => {
						errorAction (s, v);
					};

					await Navigation.PushAsync(page);

				}
			} else {

				var accpetButton = "Chấp nhận";
				var rejectButton = "Từ chối";

				string action = await this.DisplayActionSheet("Bạn có muốn nhận thư", "Hủy", null, accpetButton, rejectButton);

				var message = string.Empty;

				if(action == accpetButton)
				{
					message = await this._viewModel.AcceptMailer(data.MailerId);
				}else if(action == rejectButton)
				{
					message = await this._viewModel.RejectMailer(data.MailerId);
				}
				else
				{
					// Cancelling the sheet shows no message.
					return;
				}

				CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, message, this);
			}
		}
	}
}
