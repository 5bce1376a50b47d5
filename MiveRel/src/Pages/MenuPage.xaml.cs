/*
 * Shows the menu, bound to the single MenuPageViewModel stored at RootPage.MenuViewModel.Menu.
 * Each new page registers itself as that view model's Page and loads the items only if they are
 * not loaded yet. The two constructors differ only in calling Load() or Load(menus). Tapping
 * logout passes the stored callback to the view model.
 */
using System;
using Xamarin.Forms;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace MiveRel.Pages
{
    public partial class MenuPage : ContentPage
    {
        #region Fields
        private MenuPageViewModel _viewModel;

        /// <summary>
        /// Exposes the XAML list; it is assigned after InitializeComponent in both constructors.
        /// </summary>
        public ListView Menus;

        private Func<bool> _callback;
        #endregion

        #region Constructors
        public MenuPage(Func<bool> callback)
        {
            InitializeComponent();
            _viewModel = RootPage.MenuViewModel.Menu;
            _viewModel.Page = this;
            BindingContext = _viewModel;
            _callback = callback;
            // Because the view model is shared, a later MenuPage instance reuses the items already
            // loaded.
            if (!_viewModel.IsLoaded)
            {
                _viewModel.Load();
            }
            Menus = MenusList;
        }

        public MenuPage(List<MenuItemViewModel> menus, Func<bool> callback)
        {
            InitializeComponent();
            _viewModel = RootPage.MenuViewModel.Menu;
            _viewModel.Page = this;
            BindingContext = _viewModel;
            _callback = callback;
            if (!_viewModel.IsLoaded)
            {
                // If the items are already loaded, the passed menus list is ignored.
                _viewModel.Load(menus);
            }
            Menus = MenusList;
        }
        #endregion

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        private void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            _viewModel.Logout(_callback);
        }
    }
}
