/*
 * Lets the user pick a post office and an employee through pushed picker pages, then returns the
 * chosen employee id. On first appearance it loads post-office data unless the view model is
 * already loaded. Tapping a field pushes a ListPickerExtendedPage built from the view model's data
 * for that list. The picked value is written back through UpdateDataFromExtendedList.
 * _isExpandList blocks a second push until the page reappears. Save needs a non-empty Employee,
 * then raises CompletedSelected and pops.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.Portable;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using API.Models;
using MiveRel.Pages.Extensions;
using MiveRel.Commons;
using MiveRel.Portable.Models;

namespace MiveRel.Pages
{
	public partial class SelectEmployeePage : ContentPage
	{
     public delegate void CompletedDelegate(object sender, string employeeId);
     public event CompletedDelegate CompletedSelected;
		/// <summary>
		/// True while a picker is open; blocks repeated taps from pushing several pickers.
		/// </summary>
		private bool _isExpandList;
     SelectEmployeeViewModel _viewModel = new SelectEmployeeViewModel();
		public SelectEmployeePage ()

		{
			InitializeComponent ();
          _viewModel.ProcessDataError += _viewModel_ProcessDataError;
     
          this.BindingContext = _viewModel;
		}
       
 
      

     private void _viewModel_ProcessDataError(object sender, string error)
     {
      CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
     }

     protected override async void OnAppearing()
     {
      base.OnAppearing();
      // Returning from a picker also raises OnAppearing, so loading happens only the first time.
      if (_viewModel.IsLoaded == false)
      {
       await _viewModel.LoadPostOfficeService();
      }
      // Reset here because the page reappears when the picker is popped, which allows the next
      // tap.
      _isExpandList = false;
     }
     void OnSaveClick(object sender, EventArgs e)
     {
      try
      {
       // An empty Employee shows an error and keeps the page open.
       if (!string.IsNullOrEmpty(_viewModel.Employee))
       {
        if (CompletedSelected != null)
        {

         CompletedSelected(this, _viewModel.GetEmployeeId());
         Navigation.PopAsync();
        }
       }
       else
       {
        CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng chọn nhân viên nhận!", this);
       }
      }
      catch(Exception er)
      {
       CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, er.Message, this);
      }

     }
     void PostOfficeStackLayout_Tapped(object sender, System.EventArgs e)

     {

      ExpandedList(ExtendedList.PostOfficeReceive);

      

     }
     void EmployeeStackLayout_Tapped(object sender, System.EventArgs e)
     {

      ExpandedList(ExtendedList.EmployeeList);


     }
     private async void ExpandedList(ExtendedList listType)
     {

      if (_isExpandList)
       return;

      _isExpandList = true;
      var data = _viewModel.GetDataExtendedList(listType);

      var expandedList = new ListPickerExtendedPage(data.Type, data.Data, listType);


      expandedList.ItemSelected += extendedPage_ItemSelected;


      // Pushed without animation; the guard flag stays set until OnAppearing clears it.
      await Navigation.PushAsync(expandedList,false);

     }
     private void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
     {
      // The list type tells the view model which field the picked value belongs to.
      _viewModel.UpdateDataFromExtendedList(itemSelected, type);
     }
     


 
	}
 
}
