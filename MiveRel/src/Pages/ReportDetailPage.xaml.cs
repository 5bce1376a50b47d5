/*
 * Shows a drill-down report for one row picked on the master page. The query is built from a
 * report name, a first scope and its value, a second scope code and a time code. The constructor
 * fixes the report and the first scope, builds the header labels and binds a DBReportVM, and each
 * appearance loads the data. The time and second-scope pickers change Time or Scope2, update the
 * labels and reload with flags true,false, and scrolling to the last row asks for more with
 * false,true. Tapping a row opens ReportDetailMailerPage with every current setting plus that
 * row's ID and name.
 */
using System;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public class ReportDetailPage : ContentPage
    {
        public delegate void ItemSelectedDelegate(object sender, object itemselect);
        public event ItemSelectedDelegate ItemSelected;

        /// <summary>
        /// RptName, Scope1 and ScopeValue1 are set only in the constructor and passed unchanged to
        /// every load; Time and Scope2 are the only query parts the pickers change.
        /// </summary>
        string RptName;
        string Scope1;
        string Time;
        string ScopeValue1;
        /// <summary>
        /// TimeName's default is replaced by the constructor argument; Scope2 starts as the code TT
        /// paired with the label in Scope2Name, so the first load already uses a second scope.
        /// </summary>
        string TimeName = "Hôm nay";
        string Scope2 = "TT";
        string Scope2Name = "Tình trạng";
        DBReportVM _viewModel = new DBReportVM();

        public ReportDetailPage(string rptname, string reportFullName, string scope, string time, string scopevalue1,string timeName)
        {
            InitializeComponent();
            this.RptName = rptname;
            this.Scope1 = scope;
            this.Time = time;
            this.TimeName = timeName;
            this.ScopeValue1 = scopevalue1;
            _viewModel.Time = " & Thời gian: " + TimeName;
            // The scope label joins the first scope code, its value and the second scope's label,
            // so it describes both levels of the drill-down.
            _viewModel.Scope = "Phạm vi: " + Scope1 + " " + ScopeValue1 + " + " + Scope2Name;
            this.Title = reportFullName + " chi tiết";
            this.BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, including coming back from the mailer page, so the list is
            // reloaded with the current Time and Scope2.
            _viewModel.LoadDataDetail(RptName, Scope1, ScopeValue1,Scope2, Time);
            base.OnAppearing();
        }
        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadDataDetailPreview(RptName, Scope1, ScopeValue1, Scope2, Time, true, false);
        }
        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var count = _viewModel.PreviewList.Count;
            // Skips while a load is running so one scroll to the bottom does not start several
            // page loads; an empty list has no last row to compare against.
            if (_viewModel.IsBusy || (count == 0)) { return; }
            var StoppPageLoadEvent = (API.Models.ReportModel)e.Item;
            var lastItem = _viewModel.PreviewList[count - 1];
            // Only the last loaded row triggers paging: with 20 rows loaded, the row at index 19
            // appearing requests the next batch.
            if (e.Item == lastItem)
            {
                _viewModel.LoadDataDetailPreview(RptName, Scope1, ScopeValue1, Scope2, Time, false, true);
            }
        }

        void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as API.Models.ReportModel;
            // The tapped row's ID and Name go to the next page together with Scope2 and
            // Scope2Name, so that page narrows the query to this row.
            this.Navigation.PushAsync(new ReportDetailMailerPage(RptName, Scope1, Time, TimeName, ScopeValue1, Scope2, item.ID,Scope2Name,item.Name));
        }
        private async void OnSelectActionClick(object sender, EventArgs e)
        {
            //Time
            var action = await DisplayActionSheet("Chọn thời gian", "Hủy", null, new string[] { "Hôm nay", "Tuần này", "Tháng này", "Quý này", "Năm nay", "Hôm qua", "Tuần trước", "Tháng trước", "Quý trước", "Năm trước" });
            // Null, empty and the cancel label all leave Time, the labels and the list unchanged.
            if (action != null && action != "Hủy" && string.IsNullOrEmpty(action) != true)
            {
                // Each option label maps to exactly one time code, and the codes are what the view
                // model receives.
                if (action == "Hôm nay") { Time = "day"; }
                if (action == "Tuần này") { Time = "week"; }
                if (action == "Tháng này") { Time = "month"; }
                if (action == "Quý này") { Time = "quarter"; }
                if (action == "Năm nay") { Time = "year"; }
                if (action == "Hôm qua") { Time = "yesterday"; }
                if (action == "Tuần trước") { Time = "lastweek"; }
                if (action == "Tháng trước") { Time = "lastmonth"; }
                if (action == "Quý trước") { Time = "lastquarter"; }
                if (action == "Năm trước") { Time = "lastyear"; }
                TimeName = action;
                _viewModel.Time = " & Thời gian: " + action;
                // Reloads from the start with the new Time while keeping both scopes.
                _viewModel.LoadDataDetailPreview(RptName, Scope1, ScopeValue1, Scope2, Time, true, false);
            }
        }
        private async void OnFilterClickInput(object sender, EventArgs e)
        {
            var actionscope = await DisplayActionSheet("Chọn phạm vi (2)", "Hủy", null, new string[] { "Tình trạng", "Khách hàng", "Dịch vụ","DV đặc biệt"});
            if (actionscope != null && actionscope != "Hủy" && string.IsNullOrEmpty(actionscope) != true)
            {
                if (actionscope == "Tình trạng") { Scope2 = "TT"; }
                if (actionscope == "Khách hàng") { Scope2 = "KH"; }
                if (actionscope == "Dịch vụ") { Scope2 = "DV"; }
                if (actionscope == "DV đặc biệt") { Scope2 = "DVDB"; }
                Scope2Name = actionscope;
                // The new label shows the first scope's value with the chosen second-scope label.
                _viewModel.Scope = "Phạm vi: " + ScopeValue1 + " + " + Scope2Name;
                _viewModel.LoadDataDetailPreview(RptName, Scope1, ScopeValue1, Scope2, Time, true, false);
            }
        }

        /// <summary>
        /// Builds the page from its XAML resource; the constructor calls it before setting fields
        /// and the binding context.
        /// </summary>
        private void InitializeComponent() => global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ReportDetailPage));
    }
}
