/*
 * Lets the user enter a mailer ID and a title, choose a provider from a picker, or scan, and asks
 * a TrackingVM built with the device IMEI to create a tracking entry. Providers load on appearing
 * if the view model has not reported them loaded. Any notify event from the view model pops the
 * page, and error events are shown as messages. The picker flow and its re-entry guard match the
 * COD page: push once, then reset when the page reappears.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MiveRel.Commons;
using MiveRel.ViewModels;
using MiveRel.Portable.Commons;
using MiveRel.Pages.Extensions;

namespace MiveRel.Pages
{
	public partial class AddingMailerTracking : ContentPage
	{
		readonly TrackingVM _viewModel;
		/// <summary>
		/// Prevents a double tap from pushing two provider pickers; cleared in OnAppearing.
		/// </summary>
		private bool _isExpandList;

		public AddingMailerTracking()
		{
			InitializeComponent();

			_viewModel = new TrackingVM(CommonHelper.GetIMEI());
			_viewModel.ProcessDataError += _viewModel_ProcessDataError;
			_viewModel.ProcessDataNotify += _viewModel_ProcessDataNotify;
			BindingContext = _viewModel;
		}

		protected override async void OnAppearing ()
		{
			base.OnAppearing();

			if(!_viewModel.IsLoaded)
			{
				await _viewModel.LoadProviderService();
			}

			_isExpandList = false;
		}

		void _viewModel_ProcessDataNotify (object sender, string message)
		{
			// The message text is ignored; any notification closes the page.
			Navigation.PopAsync();
		}

		void _viewModel_ProcessDataError (object sender, string error)
		{
			CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
		}

		void ProviderIDServiceStackLayout_Tapped (object sender, EventArgs e)
		{
			ExpandedList(ExtendedList.PROVINDER);
		}

		async void ExpandedList(ExtendedList listType)
		{
			if(_isExpandList) return;
			_isExpandList = true;

			var dataSource = _viewModel.GetDataExtendedList (listType);

			var extendedPage = new ListPickerExtendedPage (dataSource.Type, dataSource.Data, listType);
			extendedPage.ItemSelected += extendedPage_ItemSelected;
			// The guard stays set until this page appears again after the picker is popped.
			await Navigation.PushAsync(extendedPage, false);
		}

		void extendedPage_ItemSelected (object sender, string itemSelected, ExtendedList type)
		{
			_viewModel.UpdateDataFromExtendedList (itemSelected, type);
		}

		void OnSaveClick (object sender, EventArgs e)
		{
			try
			{
				// Read from the entry itself, not from the view model's MailerID.
				var txtMailerIDValue = txtMailerID.Text;
				var title = txtTitle.Text;

				if(string.IsNullOrEmpty(txtMailerIDValue))
				{
					CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng nhập số vận đơn!", this);
					return;
				}

				// An empty title is passed through; only the mailer ID is required.
				_viewModel.CreateMailerTracking(CommonHelper.GetIMEI(), txtMailerIDValue, title);
			}
			catch (Exception ex)
			{
				CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
			}
		}

		void MailerTextChange (object sender, TextChangedEventArgs e)
		{
			// Clearing the field leaves MailerID at its last value, because empty text skips the
			// update.
			if(!string.IsNullOrEmpty(e.NewTextValue))
			{
				// For example, typing "ab12" stores "AB12".
				_viewModel.MailerID = e.NewTextValue.ToUpper();
			}
		}

		void OnTapImageButton (object sender, EventArgs args)
		{
			_viewModel.Scan ();

		}
	}
}
