/*
 * Shows received and sent notifications in two tabs bound to one NotificationViewModel. Each list
 * loads once on first appearance and then fetches more rows when its last row scrolls into view. A
 * five-second timer polls for new notifications while the page is visible. Errors raised by the
 * view model are shown as messages, except "Unauthorized" from the sent list, which clears the
 * stored login and opens the login page. Tapping a row opens its detail page.
 */
using System;
using System.Timers;
using MiveRel.Portable.Commons;
using MiveRel.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
	public partial class NotificationPage : TabbedPage
	{
		private bool _isBusy = false;
		private Timer _timer;
		/// <summary>
		/// Passed on to LoginPage on an unauthorized error; it stays null when the page is built
		/// with the parameterless constructor.
		/// </summary>
		private Func<bool> _callback;

		private NotificationViewModel _viewModel = new NotificationViewModel();

		public NotificationPage()
		{
			InitializeComponent();

			_viewModel.ProcessDataError += _viewModel_ProcessDataError;
			// The XAML bindings resolve against this one view model, which holds both tab view
			// models.
			BindingContext = _viewModel;

			// System.Timers.Timer raises Elapsed on a thread-pool thread every 5000 ms, so
			// LoadNewNotification is started on the main thread.
			_timer = new Timer(5000);
			_timer.Enabled = true;

			_timer.Elapsed += _timer_Elapsed;
		}

		public NotificationPage(Func<bool> callback)
		{
			InitializeComponent();

			_viewModel.ProcessDataError += _viewModel_ProcessDataError;
			BindingContext = _viewModel;

			_callback = callback;

			_timer = new Timer(5000);
			_timer.Enabled = true;

			_timer.Elapsed += _timer_Elapsed;
		}

		void _timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			Device.BeginInvokeOnMainThread(() => _viewModel.LoadNewNotification());
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Restarts polling that OnDisappearing stopped.
			_timer.Start();
			// IsLoaded is set after the first load, so returning from a detail page does not
			// reload a list.
			if (_viewModel.ReceiveNotification.IsLoaded == false)
			{
				_viewModel.ReceiveNotification.LoadData();
				_viewModel.ReceiveNotification.IsLoaded = true;
			}
			if (_viewModel.SendNotification.IsLoaded == false)
			{
				_viewModel.SendNotification.LoadData();
				_viewModel.SendNotification.IsLoaded = true;

			}
		}

		/// <summary>
		/// A page left behind stops polling, so one new notification plays one sound.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			_timer.Stop();
		}

		void _viewModel_ProcessDataError(object sender, string error)
		{
			// An "Unauthorized" error from any sender other than the sent list is dropped without
			// a message.
			if (error == "Unauthorized")
			{
				if (sender is SendNotificationViewModel)
				{
					CenterController.UserLogin = new Portable.Models.LoginDataContract();
					Navigation.PushModalAsync(new LoginPage(_callback));
				}
			}
			else
				CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
		}

		private void SendOnRefreshClick(object sender, EventArgs e)
		{
			// Refresh passes (true, false), while scrolling to the end passes (false, true).
			_viewModel.SendNotification.LoadNotificationPreview(true, false);
		}

		private void AddSendOnClick(object sender, EventArgs e)
		{
			var pageCreateNotification = new CreateNotificationPage();
			Navigation.PushAsync(pageCreateNotification);
		}

		private void ReceiveOnRefreshClick(object sender, EventArgs e)
		{
			_viewModel.ReceiveNotification.LoadNotificationPreview(true, false);
		}

		void RecevicePreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			ReceiveNotificationViewModel viewModel = _viewModel.ReceiveNotification;
			int recordCount = viewModel.PreviewList.Count;
			// While a load is running, the IsBusy guard stops the same last row from asking for
			// the next page again.
			if (viewModel.IsBusy || recordCount == 0)
				return;

			var lastRecord = (NotificationItemViewModel)e.Item;
			// Only the last row triggers paging: with 20 rows, PreviewList[19] appearing requests
			// more.
			if (e.Item == viewModel.PreviewList[recordCount - 1])
				viewModel.LoadNotificationPreview(false, true);
		}

		private async void ReceviceSelectedItem_Tapped(object sender, ItemTappedEventArgs e)
		{
			// This is the page's IsBusy flag, held until the detail page is pushed, so a quick
			// second tap cannot open a second page.
			if (IsBusy)
				return;
			IsBusy = true;
			var record = e.Item as NotificationItemViewModel;
			// Clearing WarningImage removes the row's warning image in the list before its detail
			// opens.
			record.WarningImage = "";
			// The second argument is true for received items here and false for sent items below.
			var pageDetail = new NotificationDetailPage(record.DocumentID, true);
			await Navigation.PushAsync(pageDetail);
			IsBusy = false;
		}

		void SendPreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			SendNotificationViewModel viewModel = _viewModel.SendNotification;
			int recordCount = viewModel.PreviewList.Count;
			if (viewModel.IsBusy || recordCount == 0)
				return;
			
			var lastRecord = (NotificationItemViewModel)e.Item;
			if (e.Item == viewModel.PreviewList[recordCount - 1])
				viewModel.LoadNotificationPreview(false, true);
		}

		private async void SendSelectedItem_Tapped(object sender, ItemTappedEventArgs e)
		{
			if (IsBusy)
				return;
			IsBusy = true;
			var record = e.Item as NotificationItemViewModel;
			var pageDetail = new NotificationDetailPage(record.DocumentID, false);
			await Navigation.PushAsync(pageDetail);
			IsBusy = false;
		}

		private void NewNotification_Tapped(object sender, EventArgs e)
		{
			_viewModel.ReadNewNotification();
		}
	}
}
