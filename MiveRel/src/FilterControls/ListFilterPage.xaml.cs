/*
 * Shows a searchable list of strings from XAML, bound to a ListExtendedViewModel that is given the
 * constructor's list whenever the page appears. Keyword edits and search taps all call Search, and
 * tapping an item pops the page, then reports that string through ItemSelected.
 */
using System;
using System.Collections.Generic;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.FilterControls
{
    public class ListFilterPage : ContentPage
    {
        public event ItemSelectedDelegate ItemSelected;

        private ListExtendedViewModel _viewModel = new ListExtendedViewModel();

        public ListFilterPage(string title, List<string> data)
        {
            // required for xaml initialization
            this.InitializeComponent();

            Title = title;

            // Kept until OnAppearing, where the view model is loaded.
            _data = data;

            // set the bindings
            BindingContext = _viewModel;
        }

        private void Keyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.Search();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so coming back to this page reloads the same list.
            _viewModel.LoadData(_data);
        }

        async void ListView_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            var selectedApp = e.Item as string;

            // With no subscriber, the tap is ignored and the page stays open.
            if (selectedApp != null && ItemSelected != null)
            {
                // Awaited first, so subscribers run after this page has left the navigation stack.
                await Navigation.PopAsync();
                ItemSelected(this, (selectedApp));
            }
        }

        private void OnTapSearchButton(object sender, EventArgs args)
        {
           _viewModel.Search();
        }

        void SearchClicked(object sender, EventArgs args)
        {
            _viewModel.Search();
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(ListFilterPage));
        }

        private List<string> _data;

        public delegate void ItemSelectedDelegate(object sender, string itemSelected);
    }
}
