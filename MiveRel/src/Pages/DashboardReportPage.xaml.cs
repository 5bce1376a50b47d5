/*
 * Lists the reports that the view model builds, and opens a ReportMasterPage with the tapped
 * report's number and name. When the page is left, it may raise ItemSelected with the list's
 * selected report.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public partial class DashboardReportPage : ContentPage
    {
        public delegate void ItemSelectedDelegate(object sender, object itemselect);
        public event ItemSelectedDelegate ItemSelected;

        ViewModels.DBReportVM vm = new ViewModels.DBReportVM();

        string selectlang = string.Empty;

        public DashboardReportPage()
        {
            InitializeComponent();

            vm.CreateRptList();

            this.BindingContext = vm;
        }

        async void SelectItem(object sender, ItemTappedEventArgs e)
        {
            // Tapped items that are not a ReportModel cast to null and are ignored.
            var model = e.Item as API.Models.ReportModel;
            if (model != null)
            {
                await Navigation.PushAsync(new ReportMasterPage(model.No, model.Name));
            }
        }

        protected override void OnAppearing()
        {
            if (listlang.SelectedItem != null)
            {
                listlang.SelectedItem = null;
            }
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Fires only when a handler is attached and selectlang is non-empty. The selected
            // report goes in the sender slot and is null if no row is selected.
            if ((ItemSelected != null) && (!string.IsNullOrEmpty(selectlang)))
            {
                var selectedModel = listlang.SelectedItem as API.Models.ReportModel;

                this.ItemSelected(selectedModel, selectlang);
            }
            base.OnDisappearing();

        }
    }
}
