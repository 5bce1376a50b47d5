/*
 * Profile page bound to its own view model; it reloads the profile each time it appears, shows the
 * model's error messages in a dialog, and both click handlers push a new password change page.
 */
using System;
using MiveRel;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
	public partial class UserProfile : ContentPage
	{
		private readonly UserProfieldViewModel _viewModel;

		public UserProfile()
		{
			InitializeComponent();
			_viewModel = new UserProfieldViewModel();
			// Subscribing here lets errors raised during LoadData reach the user as a message.
			_viewModel.ProcessDataError += _viewModel_ProcessDataError;
			BindingContext = _viewModel;
		}

		private void _viewModel_ProcessDataError(object sender, string error)
		{
			CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, so coming back from the password page reloads the data.
			_viewModel.LoadData();
		}

		private void OnChangePassClick(object sender, EventArgs e)
		{
			Navigation.PushAsync(new ChangePasswordPage());
		}
		private void ChangePassword_Click(object sender, EventArgs e)
		{
			Navigation.PushAsync(new ChangePasswordPage());
		}
	}
}
