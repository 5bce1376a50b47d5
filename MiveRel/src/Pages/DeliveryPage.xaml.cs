/*
 * Shows a paged list of deliveries bound to a DeliveryPageViewModel, optionally narrowed by the
 * group type and key of a passed item. The list reloads when the page appears, and more rows are
 * requested when the last loaded row scrolls into view; search, refresh and toolbar filter buttons
 * restart loading. Tapping a row opens its detail page. Tapping a row's options grid either offers
 * to forward the mailer to an employee picked on another page or offers to accept or reject it,
 * and results and load errors appear as messages on this page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.Portable.Models;
using MiveRel.ViewModels;
using MiveRel.Portable.Commons;
using MiveRel.Commons;

namespace MiveRel.Pages
{
    public partial class DeliveryPage : ContentPage
    {
        private readonly DeliveryPageViewModel _viewModel;

        /// <summary>
        /// Ignores further taps while a detail page is being pushed; it is cleared after the push
        /// completes.
        /// </summary>
        private bool _isBusy;

        public DeliveryPage(ItemInfo item = null)
        {
            InitializeComponent();

            _viewModel = new DeliveryPageViewModel();
            if (item != null)
            {
                // Without an item, the view model keeps its own filter type and group key.
                _viewModel.FilterType = item.GroupType;
                _viewModel.GroupKey = item.GroupKey;
            }
            // Subscribed in the constructor, so errors from the load in OnAppearing are already
            // shown.
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            this.BindingContext = _viewModel;

        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        protected override void OnAppearing()
        {
            // Runs each time the page appears, so the list is reloaded on return from pushed
            // pages.
            _viewModel.LoadRemaining(true, false);
            base.OnAppearing();
        }

        private void DeliveryList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var count = _viewModel.Remainings.Count;

            // Skips while a load is running or the list is empty; the count check also keeps
            // Remainings[count - 1] in range.
            if (_viewModel.IsBusy || (count == 0))
            {
                return;
            }

            var data = (DeliveryItemViewModel)e.Item;
            // Only the final row triggers the next load: with 20 loaded items, just the item at
            // index 19 matches.
            if (e.Item == _viewModel.Remainings[count - 1])
            {
                _viewModel.LoadRemaining(false, true);
            }
        }


        private async void OnFilterClickInput(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FilterPage("PBPM", "PhatBuuPham"));
        }

        private void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.LoadRemaining(true);
        }
        private void OnRefreshClick (object sender, EventArgs e)
        {
            _viewModel.LoadRemaining(true);
        }
        private void OnFilterClick(object sender, EventArgs e)
        {
            var button = sender as ToolbarItem;
            if (button != null)
            {
                // The toolbar item's Priority is the index into FILTER_TYPES_VALUE, so each filter
                // button's Priority must be a valid index.
                var value = GlobalParameter.FILTER_TYPES_VALUE[button.Priority];
                _viewModel.FilterType = value;
                _viewModel.LoadRemaining(true);
            }
        }

        private async void SelectItem(object sender, ItemTappedEventArgs e)
        {
            if (_isBusy)
                return;

            _isBusy = true;


            var data = e.Item as DeliveryItemViewModel;

            if (data != null)
            {
                await Navigation.PushAsync(new DeliveryDetailPage(data));
            }
            _isBusy = false;


        }

        private async void OnTapOptionsForward(object sender, EventArgs args)
        {
            var item = sender as Grid;
            var data = item.BindingContext as DeliveryItemViewModel;

            // With no sending employee, forwarding is offered; otherwise the choice is to accept
            // or reject the mailer.
            if (String.IsNullOrEmpty(data.FromEmployeeId))
            {
                var titlePost = "Chuyển thư";
                var actionSelected = (await this.DisplayActionSheet("Bạn có muốn chuyển thư?", "Hủy", null, titlePost));
                if (actionSelected == titlePost)
                {
                    var page = new SelectEmployeePage();
                    // Attached before the push, so forwarding runs once the selection page raises
                    // CompletedSelected with the chosen value.
                    page.CompletedSelected += async (s, v) =>
                        {
                            var mess = (await _viewModel.ForwardMailer(data.MailerId, v));
                            CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, mess, this);
                        };
                    await Navigation.PushAsync(page);
                }

            }
            else
            {
                var acceptTitle = "Chấp nhận";
                var rejectTitle = "Từ chối";

                var actionSelected = (await this.DisplayActionSheet("Bạn có muốn nhận thư", "Hủy", null, acceptTitle, rejectTitle));
                var result = string.Empty;
                if (actionSelected == acceptTitle)
                {
                    result = (await _viewModel.AcceptMailer(data.MailerId));
                }
                else if (actionSelected == rejectTitle)
                {
                    result = (await _viewModel.RejectMailer(data.MailerId));
                }
                else
                {
                    // Cancel or a dismissed sheet leaves without calling the view model or showing
                    // a message.
                    return;
                }

                CommonHelper.ShowMessage(GlobalParameter.NOTIFY_CAPTION_STRING, result, this);

            }
        }


    }
}
