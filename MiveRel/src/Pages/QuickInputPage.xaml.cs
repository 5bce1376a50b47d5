/*
 * Code-behind for a tabbed page that enters mail items quickly and lists a preview of entered
 * items, passing almost every action on to a QuickInputPageViewModel that is also the binding
 * context. The constructor picks the starting tab and can preset the view model's filter from an
 * item. OnAppearing reloads data on every appearance. Tapping a field row opens a picker page or
 * an add page, and its result is written back into the view model's Input. The _isExpandList flag
 * stops a second page being pushed until this page appears again.
 */
using API.Models;
using System;
using System.Linq;
using Xamarin.Forms;
using MiveRel.ViewModels;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable;
using MiveRel.Pages.Extensions;
using MiveRel.Portable.Models;

namespace MiveRel.Pages
{
    public partial class QuickInputPage : TabbedPage
    {
        private readonly QuickInputPageViewModel _viewModel;
        /// <summary>
        /// Set to true just before a picker or add page is pushed, and cleared only in OnAppearing,
        /// so further taps push nothing until the user comes back to this page.
        /// </summary>
        private bool _isExpandList = false;

        public QuickInputPage(ItemInfo itemInfo = null)
        {
            InitializeComponent();
            _viewModel = new QuickInputPageViewModel();
            // With no item the last tab is shown. With an item the first tab is shown and the view
            // model's filter type and group key are copied from that item.
            if (itemInfo == null)
            {
                CurrentPage = Children.LastOrDefault();
            }
            else
            {
                CurrentPage = Children.FirstOrDefault();
                _viewModel.FilterType = itemInfo.GroupType;
                _viewModel.GroupKey = itemInfo.GroupKey;

            }
            // Any error text the view model raises while processing data is shown to the user as
            // an error alert on this page.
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
            // OnAppearing also runs when a pushed picker or add page is popped, so data is
            // reloaded then and the push guard is released.
            _viewModel.LoadData();
            _isExpandList = false;
        }


        private void ScanClicked(object sender, EventArgs args)
        {
            _viewModel.Scan();
        }

        private void GenerateClicked(object sender, EventArgs args)
        {
            _viewModel.GenerateMailerNo();
        }

        private async void OnSaveClick(object sender, EventArgs e)
        {
            // Input is validated first. An error result only shows its message, and AddQuickInput
            // runs only when validation passes.
            var result = await _viewModel.Input.ValidateData();
            if (result.IsError)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, result.Message, this);
            }
            else
            {
                _viewModel.AddQuickInput(this);
            }
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadQuickInputPreview(isRefresh: true);
        }

        private async void OnFilterClickInput(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FilterPage("QIPM", "NhapBuuPham"));
        }

        private async void CreateSP()
        {
            // The current employee id is sent to the view model's delivery call, the returned text
            // is shown as a notification, and then the preview list is reloaded with refresh set.
            var result = await _viewModel.DeliveryMailerAsync(CenterController.UserLogin.CURRENT_EMPLOYEE_ID);
            CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, result, this);
            _viewModel.LoadQuickInputPreview(true);
        }

        private async void OnSelectActionClick(object sender, EventArgs e)
        {
            // DisplayActionSheet returns the label the user chose, the cancel label, or null when
            // the sheet is dismissed. Only the single action label leads to CreateSP.
            var check = await this.DisplayActionSheet("Lên sổ phát?", "Hủy", null, new string[] { "Lên sổ phát" });

            switch (check)
            {
                case "Hủy":
                case null:
                case "":
                    break;
                case "Lên sổ phát":
                    CreateSP();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Loads more rows when the last row scrolls into view. For example, with 20 rows, the row
        /// at index 19 appearing calls LoadQuickInputPreview(false, true). Nothing happens while
        /// the view model is busy or the list is empty.
        /// </summary>
        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            int totalItem = _viewModel.PreviewList.Count;
            if (_viewModel.IsBusy || totalItem == 0)
            {
                return;
            }
            var currentItemViewModel = (CurrentMailItemViewModel)e.Item;
            if (e.Item == _viewModel.PreviewList[totalItem - 1])
            {
                _viewModel.LoadQuickInputPreview(false, true);
            }
        }

        private void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selectedModel = e.Item as CurrentMailItemViewModel;
            // IsSelected flips between 0 and 1, because (0 + 1) % 2 is 1 and (1 + 1) % 2 is 0.
            selectedModel.IsSelected = (short)((selectedModel.IsSelected + 1) % 2);
        }

        private void SelectedItem_Tapped(object sender, EventArgs e)
        {
            // The sender is expected to be a Grid whose binding context is the tapped preview
            // item.
            var stackLayout = sender as Grid;
            var data = stackLayout.BindingContext as CurrentMailItemViewModel;
            data.IsSelected = (short)((data.IsSelected + 1) % 2);
        }

        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadQuickInputPreview(isRefresh: true);
        }

        private void MailerTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // Non-empty text is passed, with the previous text, through
                // ValidateCenter.ValidateMailerId, and the result becomes MailerId. Empty text
                // leaves MailerId unchanged.
                _viewModel.Input.MailerId = ValidateCenter.ValidateMailerId(e.NewTextValue, e.OldTextValue);
            }

        }

        /// <summary>
        /// Runs when the entry loses focus. Price is recalculated only when the text is not empty,
        /// not the default decimal string and not "0".
        /// </summary>
        private async void SizeTextChanged(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            if (entry.Text != "" && entry.Text != GlobalParameter.DECIMAL_DEFAULT_STRING && entry.Text != "0")
            {
                await _viewModel.Input.CaculatorPriceAsync();
            }
        }

        private async void SizeWeightTextChanged(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            if (entry.Text != "" && entry.Text != GlobalParameter.DECIMAL_DEFAULT_STRING && entry.Text != "0")
            {
                await _viewModel.Input.CaculatorPriceAsync();
            }
            else
            {
                // When the weight is blank or zero and a non-zero CurrentWeight exists, that value
                // is written back into both the entry and Input.Weight, without a new price
                // calculation.
                if (_viewModel.Input.CurrentWeight != 0)
                {
                    entry.Text = _viewModel.Input.CurrentWeight.ToString();
                    _viewModel.Input.Weight = _viewModel.Input.CurrentWeight.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the picker data for the list type from Input and pushes a picker page without
        /// animation. The choice comes back through ItemSelected.
        /// </summary>
        private async void ExpandedList(ExtendedList listType)
        {
            if (!_isExpandList)
            {
                _isExpandList = true;
                var data = _viewModel.Input.GetDataExtendedList(listType);
                var extendedPage = new ListPickerExtendedPage(data.Type, data.Data, listType);
                extendedPage.ItemSelected += extendedPage_ItemSelected;
                await Navigation.PushAsync(extendedPage, false);
            }
        }

        private void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {
            // The chosen text and the list type go to Input, which decides which field to update.
            this._viewModel.Input.UpdateDataFromExtendedList(itemSelected, type);
        }

        #region SelectedListItem
        private void CustomerStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.CUSTOMER);
        }

        private void ServiceTypeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.SERVICE_TYPE);
        }

        private void MailerTypeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.MAILER_TYPE);
        }

        private void CODTypeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.COD_TYPE);
        }

        private void PostOfficeReceiveStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.POSTOFFICE_RECEIVE);
        }

        private void DistrictStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.DISTRICT);
        }

        private void WardStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.WARD);
        }

        private void CashPaymentStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.CASH_PAYMENT_TYPE);
        }

        private async void AddServicePage_CompletedSelected(object sender, MailerServiceModel data)
        {
            // A service is added only if no existing service has the same ServiceID, and adding
            // one recalculates the price. A duplicate shows an error message instead.
            if (!_viewModel.Input.MailerService.Any(o => o.ServiceID == data.ServiceID))
            {
                _viewModel.Input.AddService(data);    
                await _viewModel.Input.CaculatorPriceAsync();  
            }
            else
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Dịch vụ gia tăng này đã tồn tại", this); 
            }            
        }

        private void addCODPage_CompletedSelected(object sender, MailerCODDetailModel data)
        {
            // A COD detail returned from the add page is appended to Input without a price
            // recalculation.
            this._viewModel.Input.AddMailerCOD(data);
        }

        private void SelectedItemMailerCOD_Tapped(object sender, EventArgs e)
        {
            // Tapping a COD row removes the item bound to that row from Input.
            var stackLayout = sender as Grid;
            var data = stackLayout.BindingContext as MailerCODDetailModel;
            this._viewModel.Input.RemoveMailerCOD(data);
        }

        private void SelectedItemMailerService_Tapped(object sender, EventArgs e)
        {
            var stackLayout = sender as Grid;
            var data = stackLayout.BindingContext as MailerServiceModel;
            this._viewModel.Input.RemoveMailerService(data);
        }

        private void AddMailerCOD_Tapped(object sender, EventArgs e)
        {
            // The COD page opens only when Input allows a COD to be added and no other pushed page
            // is pending under the shared guard.
            if (_viewModel.Input.CheckIsAddCOD())
            {
                if (!_isExpandList)
                {
                    _isExpandList = true;
                    var addCODPage = new AddMailerCODPage();
                    addCODPage.CompletedSelected += addCODPage_CompletedSelected;
                    Navigation.PushAsync(addCODPage);
                }
            }
        }

        private void AddService_Tapped(object sender, EventArgs e)
        {
            // The add-service page follows the same gate as COD: Input must allow it and the push
            // guard must be clear.
            if (_viewModel.Input.CheckIsAddService())
            {
                if (!_isExpandList)
                {
                    _isExpandList = true;
                    var addServicePage = new AddServicePage();
                    addServicePage.CompletedSelected += AddServicePage_CompletedSelected;
                    Navigation.PushAsync(addServicePage);
                }
            }
        }
        #endregion
    }
}
