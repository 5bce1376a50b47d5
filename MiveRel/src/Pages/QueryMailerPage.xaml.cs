/*
 * Search page that keeps the typed keyword upper-cased in QueryPageViewModel and runs its Search
 * from either the button or the keyboard search key.
 */
using System;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
	public partial class QueryMailerPage : ContentPage
	{
		QueryPageViewModel _viewModel;
		public QueryMailerPage()
		{
			InitializeComponent();
			_viewModel = new QueryPageViewModel();
			this.BindingContext = _viewModel;
		}
		private async void OnTapSearchButton(object sender, EventArgs args) {
			await _viewModel.Search();
		}
		private void OnTapClearButton(object sender, EventArgs args) {
			// Clears the text box and the keyword together, since empty text is not copied by
			// Search_TextChanged.
			_viewModel.KeyWord = txtSearch.Text = string.Empty;
		}
		private async void Search_SearchButtonPressed(object sender, EventArgs e)
		{
			await _viewModel.Search();
		}
		void Search_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.NewTextValue))
			{
				// Text of 21 or more characters keeps the previous value, so a 21st character
				// leaves KeyWord at the old 20-character text.
				if (e.NewTextValue.Length > 20) {
					_viewModel.KeyWord = (e.OldTextValue ?? string.Empty).ToUpper();
					return;
				}
				_viewModel.KeyWord = e.NewTextValue.ToUpper();
			}
		}
	}
}
