/*
 * A Xamarin.Forms page that shows a searchable list of strings and reports the tapped one to its
 * opener. The constructor stores the strings and a category tag, OnAppearing passes the strings to
 * the view model, and the search handlers ask it to search.
 */
using System;
using System.Collections.Generic;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages.Extensions
{
    public partial class ListPickerExtendedPage : ContentPage
    {
        public delegate void ItemSelectedDelegate(object sender, string itemSelected, ExtendedList type);
        public event ItemSelectedDelegate ItemSelected;

        private ListExtendedViewModel _viewModel = new ListExtendedViewModel();
        private ExtendedList _type;
        private List<string> _data;

        public ListPickerExtendedPage(string title, List<string> data, ExtendedList type)
        {
            InitializeComponent();

            this.Title = title;
            _type = type;
            _data = data;
            this.BindingContext = _viewModel;
        }

        void Keyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.Search();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the strings are passed to the view model again each
            // time the page is shown.
            _viewModel.LoadData(_data);

        }

        async void ListView_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            var itemSelected = e.Item as string;
            // A non-string item or no subscriber does nothing, so the page stays open.
            if (itemSelected != null && ItemSelected != null)
            {
                // The page is popped before the event is raised, so subscribers run after
                // navigating back.
                await this.Navigation.PopAsync();
                ItemSelected(this, itemSelected, _type);
            }
        }

        void OnTapSearchButton(object sender, EventArgs args)
        {
            _viewModel.Search();
        }

        void SearchClicked(object sender, EventArgs args)
        {
            _viewModel.Search();
        }
    }
}
