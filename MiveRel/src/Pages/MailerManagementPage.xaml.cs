/*
 * Lists mailers and edits one mailer on a tabbed page bound to a MailerManagementViewModel. Error
 * events from the view model are shown as message boxes, and toolbar, search, scroll and tap
 * events are forwarded to the view model's preview loading or to its Input form. Picker and add
 * pages are pushed onto the navigation stack behind the _isExpandList guard. OnAppearing clears
 * that guard when the page shows again after the pushed page closes, so only one such page opens
 * at a time. Results from those pages come back through events and are applied to Input, usually
 * followed by a price recalculation.
 */
using API.Models;
using System;
using System.Linq;
using MiveRel.Commons;
using MiveRel.Pages.Extensions;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
    public partial class MailerManagementPage : TabbedPage
    {
        #region Fields
        /// <summary>
        /// Set just before a picker or add page is pushed, and cleared in OnAppearing, so repeated
        /// taps cannot push a second page while one is open.
        /// </summary>
        private bool _isExpandList;
        /// <summary>
        /// Created once per page instance; every handler below works on this same view model and
        /// its Input.
        /// </summary>
        MailerManagementViewModel _viewModel = new MailerManagementViewModel();
        #endregion

        #region Constructors
        public MailerManagementPage()
        {
            InitializeComponent();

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

            // OnAppearing also runs when a pushed picker or add page is popped, so the data is
            // reloaded each time the page comes back into view.
            _viewModel.LoadData();

            _isExpandList = false;
        }
        #endregion

        #region Methods, events
        private void OnRefreshClick(object sender, EventArgs e)
        {
            // Refresh, search and filter changes all reload with (true, false), while scrolling to
            // the end uses (false, true).
            _viewModel.LoadQuickInputPreview(true, false);
        }

        private void OnRefreshInputClick(object sender, EventArgs e)
        {

            // MailerId is cleared separately, next to the ResetForm call.
            _viewModel.Input.MailerId = string.Empty;
            _viewModel.Input.ResetForm();

        }

        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadQuickInputPreview(true, false);
        }

        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Paging trigger: with 20 items, only the appearance of the item at index 19 loads
            // more.
            int itemCount = _viewModel.PreviewList.Count;

            // Skipped while busy so loads don't overlap, and on an empty list, which also keeps
            // the index below from becoming -1.
            if (_viewModel.IsBusy || itemCount == 0)
            {
                return;
            }

            if (e.Item == _viewModel.PreviewList[itemCount - 1])
            {
                _viewModel.LoadQuickInputPreview(false, true);
            }
        }

        private void OnFilterClick(object sender, EventArgs e)
        {
            var toolbarItem = sender as ToolbarItem;
            if (toolbarItem != null)
            {
                // The toolbar item's Priority is used as the index into FILTER_TYPES_VALUE, so
                // each item's Priority must match its position in that array.
                string newFilterTypeValue = GlobalParameter.FILTER_TYPES_VALUE[toolbarItem.Priority];

                _viewModel.FilterType = newFilterTypeValue;
                _viewModel.LoadQuickInputPreview(true, false);
            }
        }

        private void ServiceTypeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.ServiceType);
        }

        private void MailerTypeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.MailerType);
        }

        private void CustomerStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Customer);
        }

        private void EmployeeStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Employee);
        }

        private void DistrictStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.District);
        }

        private void WardStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.Ward);
        }

        private void CashPaymentStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.CashPayment);
        }

        private void PostOfficeReceiveStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.PostOffice);
        }

        /// <summary>
        /// Runs on focus change, not on every keystroke. The price is recalculated only when the
        /// text is not empty, not "0" and not the default decimal string.
        /// </summary>
        private async void SizeTextChanged(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;

            if (entry.Text != "" && entry.Text != "0" && entry.Text != GlobalParameter.DECIMAL_DEFAULT_STRING)
            {
                await _viewModel.Input.CaculatorPriceAsync();
            }

        }

        private async void SizeWeightTextChanged(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;

            // Same check as SizeTextChanged, but an empty or zero weight is replaced by
            // CurrentWeight when that is non-zero. For example, clearing the field while
            // CurrentWeight is 2.5 puts "2.5" back into both the entry and Input.Weight.
            if (entry.Text != "" && entry.Text != "0" && entry.Text != GlobalParameter.DECIMAL_DEFAULT_STRING)
            {
                await _viewModel.Input.CaculatorPriceAsync();
            }
            else
            {
                if (_viewModel.Input.CurrentWeight != 0)
                {
                    entry.Text = _viewModel.Input.CurrentWeight.ToString();
                    _viewModel.Input.Weight = _viewModel.Input.CurrentWeight.ToString();
                }
            }
        }

        private void MailerTextChanged(object sender, TextChangedEventArgs e)
        {
            // ValidateMailerId gets both the new and the old text, and its result becomes
            // MailerId. Empty text skips it.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                _viewModel.Input.MailerId = ValidateCenter.ValidateMailerId(e.NewTextValue, e.OldTextValue);
            }
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            _viewModel.Input.UpdateMailer(this);
        }

        private void SelectedItem_Tapped(object sender, EventArgs e)
        {
            // The sender is expected to be the row Grid whose BindingContext is the row's item.
            // The casts are not checked, and the same pattern is used in the delete handlers
            // below.
            var item = sender as Grid;
            var productItem = item.BindingContext as AcceptMailerItemViewModel;

            // Toggles between 0 and 1: 0 becomes 1 and 1 becomes 0.
            productItem.IsSelected = (short)((productItem.IsSelected + 1) % 2);
        }

        private void SelectedItemMailerService_Tapped(object sender, EventArgs e)
        {
            var item = sender as Grid;
            var data = item.BindingContext as MailerServiceModel;

            _viewModel.Input.DeleteMailerService(data);
        }

        private void SelectedItemMailerCOD_Tapped(object sender, EventArgs e)
        {
            var item = sender as Grid;
            var data = item.BindingContext as MailerCODModel;

            _viewModel.Input.DeleteMailerCOD(data);
        }

        private void SelectedItemMailerCODDetail_Tapped(object sender, EventArgs e)
        {
            var item = sender as Grid;
            var data = item.BindingContext as MailerCODDetailModel;

            _viewModel.Input.RemoveMailerDetailCOD(data);
        }

        private void SelectedItemMailerForward_Tapped(object sender, EventArgs e)
        {
            var item = sender as Grid;
            var data = item.BindingContext as MailerForwardModel;

            _viewModel.Input.DeleteMailerForward(data);
        }

        private void SelectedItem_EditTapped(object sender, EventArgs e)
        {
            var item = sender as Grid;
            var productItem = item.BindingContext as AcceptMailerItemViewModel;

            // Loads the tapped mailer into the form with editing of the id disabled, then switches
            // to the last tab.
            var currentMailerId = productItem.MailerCurrent.MailerID;
            _viewModel.Input.MailerId = currentMailerId;
            _viewModel.Input.IsEnabled = false;
            _viewModel.Input.GetMailerEdit();

            CurrentPage = Children.LastOrDefault();
        }

        private void ScanClicked(object sender, EventArgs args)
        {
            _viewModel.Scan();
        }

        private void SearchClicked(object sender, EventArgs args)
        {
            _viewModel.Input.GetMailerEdit();
        }

        /// <summary>
        /// The guard is set before the await, so a second tap during the data fetch is ignored. The
        /// picked value comes back through ItemSelected.
        /// </summary>
        private async void ExpandedList(ExtendedList listType)
        {
            if (_isExpandList == false)
            {
                _isExpandList = true;

                var dataItems = await _viewModel.Input.GetDataExtendedList(listType);

                var extendedPage = new ListPickerExtendedPage(dataItems.Type, dataItems.Data, listType);
                extendedPage.ItemSelected += extendedPage_ItemSelected;
                await Navigation.PushAsync(extendedPage, false);
            }
        }

        private void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {
            _viewModel.Input.UpdateDataFromExtendedList(itemSelected, type);
        }

        private void AddMailerDetailCOD_Tapped(object sender, EventArgs e)
        {
            // Opens only when Input allows another COD entry and no other pushed page is open.
            // PushAsync is not awaited.
            if (_viewModel.Input.CheckIsAddCOD() && _isExpandList == false)
            {
                _isExpandList = true;

                var addCODDetailPage = new AddMailerCODPage();
                addCODDetailPage.CompletedSelected += addCODDetailPage_CompletedSelected;

                Navigation.PushAsync(addCODDetailPage);
            }
        }

        private void AddService_Tapped(object sender, EventArgs e)
        {
            if (_viewModel.Input.CheckIsAddService() && _isExpandList == false)
            {
                _isExpandList = true;

                var addServicePage = new AddServicePage();
                addServicePage.CompletedSelected += AddServicePage_CompletedSelected;

                Navigation.PushAsync(addServicePage);
            }
        }

        private async void AddServicePage_CompletedSelected(object sender, MailerServiceModel data)
        {
            // A service whose ServiceID is already in the list is rejected with an error message.
            // Otherwise it is added and the price is recalculated.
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

        private async void addCODDetailPage_CompletedSelected(object sender, MailerCODDetailModel data)
        {
            // Unlike services, COD details are added with no duplicate check before the price is
            // recalculated.
            _viewModel.Input.AddMailerCODDetail(data);
            await _viewModel.Input.CaculatorPriceAsync();
        }
        #endregion
    }
}
