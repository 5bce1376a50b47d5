/*
 * Shows COD detail records so the user can mark which ones to select. Each record is wrapped in an
 * item view model whose IsSelected is 1 or 0, mirrored from the record's IsCustomerSelected.
 * Tapping a row or a list item flips both flags together. Save hands the view model's GetCODDetail
 * result to CompletedSelected subscribers and pops the page. A notify from the view model also
 * pops, and its errors are shown as messages.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.Portable;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using API.Models;
using MiveRel.Pages.Extensions;
using MiveRel.Commons;

namespace MiveRel.Pages
{
	public partial class SelectCODSPC : ContentPage
	{
     public delegate void CompletedDelegate(object sender, List<MailerCODDetailModel> data);
     public event CompletedDelegate CompletedSelected;
     SelectCODSPCViewModel _viewModel = new SelectCODSPCViewModel();
		/// <summary>
		/// A null list makes the foreach throw; the catch shows the exception message instead of
		/// failing the constructor.
		/// </summary>
		public SelectCODSPC(List<MailerCODDetailModel> coddetail)

		{
			InitializeComponent ();
          _viewModel = new SelectCODSPCViewModel();

          _viewModel.ProcessDataError += _viewModel_ProcessDataError;
          _viewModel.ProcessDataNotify += _viewModel_ProcessDataNotify;
          this.BindingContext = _viewModel;

          try
          {
           foreach (var covdetail in coddetail)
           {
            // IsSelected is 1 only when IsCustomerSelected is true; false or null gives 0.
            this._viewModel.PreviewList.Add(new MailerCODDetailItemVM()
            {
             MCODDetail = covdetail,
             IsSelected = (short)(covdetail.IsCustomerSelected == true ? 1 : 0)
            });
           }
          }
          catch(Exception e)
          {
           CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, e.Message, this);
          }
  
          
     }
     async void _viewModel_ProcessDataNotify(object sender, string message)
     {
      await Navigation.PopAsync();
     }

     private void _viewModel_ProcessDataError(object sender, string error)
     {
      CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
     }
     private void SelectedItem_Tapped(object sender, EventArgs e)
     {
      // The tapped Grid's BindingContext is the row's item view model.
      var item = sender as Grid;
      var data = item.BindingContext as MailerCODDetailItemVM;


      // (x + 1) % 2 flips 0 to 1 and 1 to 0, and the record's flag then follows the new value.
      data.IsSelected = (short)((data.IsSelected + 1) % 2);
      if (data.IsSelected == 0)
      {
       data.MCODDetail.IsCustomerSelected = false;
      }
      else
      {
       data.MCODDetail.IsCustomerSelected = true;
      }

     }
     /// <summary>
     /// Same toggle as SelectedItem_Tapped, reached through ListView item taps instead of a Grid
     /// gesture.
     /// </summary>
     private void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
     {
      
      var data = e.Item as MailerCODDetailItemVM;

      data.IsSelected = (short)((data.IsSelected + 1) % 2);
      if (data.IsSelected == 0)
      {
       data.MCODDetail.IsCustomerSelected = false;
      }
      else
      {
       data.MCODDetail.IsCustomerSelected = true;
      }
     }
     void OnSaveClick(object sender, EventArgs e)
     {

      // With no subscriber, Save neither reports the data nor closes the page.
      if (CompletedSelected != null)
      {
       CompletedSelected(this, _viewModel.GetCODDetail());
       Navigation.PopAsync();
      }
     }
     
  
	}



}
