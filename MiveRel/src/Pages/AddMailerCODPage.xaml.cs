/*
 * Collects a quantity, a declared value and a content note for a COD entry, then has the view
 * model build a MailerCODDetailModel and hands it to whoever subscribed to CompletedSelected
 * before popping the page. On appearing it asks the view model to load product types if it has not
 * reported them loaded. Tapping the product-type row pushes a ListPickerExtendedPage, and the
 * chosen item is written back into the view model. A flag stops repeated taps from pushing several
 * pickers until the page appears again.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.Commons;
using MiveRel.ViewModels;
using MiveRel.Portable.Commons;
using MiveRel.Pages.Extensions;
using API.Models;

namespace MiveRel.Pages
{
	public partial class AddMailerCODPage : ContentPage
	{
		#region Events
		public delegate void CompletedDelegate(object sender, MailerCODDetailModel data);
		public event CompletedDelegate CompletedSelected;
		#endregion

		#region Attributes
		readonly AddMailerCODViewModel _viewModel = new AddMailerCODViewModel();
		/// <summary>
		/// Set when a picker page is pushed and cleared in OnAppearing, so a second tap before
		/// returning from the picker is ignored.
		/// </summary>
		private bool _isExpandList;
		#endregion

		#region Constructor
		public AddMailerCODPage()
		{
			InitializeComponent();

			_viewModel.ProcessDataError += _viewModel_ProcessDataError;
			BindingContext = _viewModel;
		}
		#endregion

		#region Private Methods
		void _viewModel_ProcessDataError (object sender, string error)
		{
			CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
		}
		#endregion

		#region Overrides
		protected override async void OnAppearing ()
		{
			base.OnAppearing();

			if(!_viewModel.IsLoaded)
			{
				await _viewModel.LoadProductTypeService();
			}

			// Runs again after the picker pops, so the next tap can open a picker.
			_isExpandList = false;
		}
		#endregion

		#region PickerLists
		void ProductTypeServiceStackLayout_Tapped (object sender, EventArgs e)
		{
			ExpandedList(ExtendedList.PRODUCT_TYPES);
		}

		async void ExpandedList(ExtendedList listType)
		{
			if(_isExpandList) return;
			_isExpandList = true;

			var dataSource = _viewModel.GetDataExtendedList (listType);
			var extendedPage = new ListPickerExtendedPage (dataSource.Type, dataSource.Data, listType);
			// Each picker page is new, so the handler is attached to it here; the picker's
			// selection reaches the view model only through this subscription.
			extendedPage.ItemSelected += extendedPage_ItemSelected;

			await Navigation.PushAsync(extendedPage, false);
		}

		void extendedPage_ItemSelected (object sender, string itemSelected, ExtendedList type)
		{
			_viewModel.UpdateDataFromExtendedList (itemSelected, type);
		}
		#endregion

		/// <summary>
		/// Checks run in order: quantity present, quantity parses, declared value present, declared
		/// value parses, product type chosen. Input such as "12a", or a quantity above
		/// int.MaxValue, makes int.Parse throw, and the catch below shows the exception text.
		/// </summary>
		void OnSaveClick (object sender, EventArgs e)
		{
			try
			{
				var quantity = QuantityTextBox.Text;
				var declareValue = DeclareValueTextBox.Text;
				var content = ContentTextBox.Text;

				if(string.IsNullOrEmpty(quantity))
				{
					CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng nhập số lượng!", this);
					return;
				}

				int quantityValue = int.Parse(quantity);

				if(string.IsNullOrEmpty(declareValue))
				{
					CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng nhập tiền hàng!", this);
					return;
				}

				decimal codValue = decimal.Parse(declareValue);

				// ProductType is filled only through the picker, so an empty value means no
				// product type was chosen yet.
				if(!string.IsNullOrEmpty(_viewModel.ProductType))
				{
					var result = _viewModel.CreateCOD(quantityValue, codValue, content);
					// With no subscriber, the built result is dropped and the page stays open with
					// no message.
					if(CompletedSelected != null)
					{
						CompletedSelected(this, result);

						// PopAsync is not awaited, so the page closes after the handler returns.
						Navigation.PopAsync();
					}
				}
				else
				{
					CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng chọn loại hàng!", this);
				}
			}
			catch (Exception ex)
			{
				CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
			}
		}
	}
}
