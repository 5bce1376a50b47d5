/*
 * Shows a summary report for one report name, grouped by a scope code (BC, KV or HT) and a time
 * code, and lets the user drill into a row. A DBReportVM is bound at construction and loaded each
 * time the page appears. The time and scope pickers update timetype or scopetype and the header
 * labels, then reload with flags true,false, and scrolling to the last row fetches more with
 * false,true. For the report named DB the time picker offers five period options instead of ten.
 * Tapping a row opens ReportDetailPage with the current report, scope, time and the row's ID.
 */
using API.Models;
using System;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public class ReportMasterPage : ContentPage
    {
        public delegate void ItemSelectedDelegate(object sender, object itemselect);
        public event ItemSelectedDelegate ItemSelected;
        DBReportVM _viewModel = new DBReportVM();
        /// <summary>
        /// Defaults match the labels set in the constructor: time code day and scope code BC.
        /// </summary>
        string timetype = "day";
        string TimeName = "Hôm nay";
        string scopetype = "BC";
        string rptName = string.Empty;
        string rptFullName = string.Empty;
        public ReportMasterPage(string reportName, string reportFullName)
        {
            InitializeComponent();
            this.rptName = reportName;
            this.rptFullName = reportFullName;
            // Initial labels describe the default codes so the first load and the header agree.
            _viewModel.Time = " & Thời gian: Hôm nay";
            _viewModel.Scope = "Phạm vi: Bưu cục";
            this.Title = reportFullName;
            this.BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            // Reloads on every appearance, including navigating back from the detail page, using
            // whatever codes are current.
            _viewModel.LoadData(rptName, scopetype, timetype);
            base.OnAppearing();
        }
        private void OnRefreshClick(object sender, EventArgs e)
        {
            _viewModel.LoadDataPreview(rptName, scopetype, timetype, true, false);
        }
        //Paging
        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var count = _viewModel.PreviewList.Count;
            // Skips while a load is in progress so repeated appearance events do not stack page
            // requests; an empty list has no last row.
            if (_viewModel.IsBusy || (count == 0)) { return; }
            var StoppPageLoadEvent = (ReportModel)e.Item;
            var lastItem = _viewModel.PreviewList[count - 1];
            // Paging starts only when the final row appears, e.g. the row at index 19 of 20 loaded
            // rows.
            if (e.Item == lastItem)
            {
                _viewModel.LoadDataPreview(rptName, scopetype, timetype, false, true);
            }
        }

        void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as ReportModel;
            // The tapped row's ID becomes the detail page's first scope value, and TimeName is
            // passed so its time label matches the time code.
            this.Navigation.PushAsync(new ReportDetailPage(rptName, rptFullName, scopetype, timetype, item.ID, TimeName));
        }
        /// <summary>
        /// Report DB gets five options mapping to the codes day, week, month, quarter and year;
        /// other reports get ten, adding yesterday and the last-period codes.
        /// </summary>
        private async void OnSelectActionClick(object sender, EventArgs e)
        {
            //Time
            if (rptName != "DB")
            {
                var action = await DisplayActionSheet("Chọn thời gian", "Hủy", null, new string[] { "Hôm nay", "Tuần này", "Tháng này", "Quý này", "Năm nay", "Hôm qua", "Tuần trước", "Tháng trước", "Quý trước", "Năm trước" });
                // Cancel, null or empty returns from the method, so the reload at the end is
                // skipped.
                if (action != null && action != "Hủy" && string.IsNullOrEmpty(action) != true)
                {
                    if (action == "Hôm nay") { timetype = "day"; }
                    if (action == "Tuần này") { timetype = "week"; }
                    if (action == "Tháng này") { timetype = "month"; }
                    if (action == "Quý này") { timetype = "quarter"; }
                    if (action == "Năm nay") { timetype = "year"; }
                    if (action == "Hôm qua") { timetype = "yesterday"; }
                    if (action == "Tuần trước") { timetype = "lastweek"; }
                    if (action == "Tháng trước") { timetype = "lastmonth"; }
                    if (action == "Quý trước") { timetype = "lastquarter"; }
                    if (action == "Năm trước") { timetype = "lastyear"; }
                    // TimeName is kept so a later drill-down can pass the readable label with the
                    // code.
                    TimeName = action;
                    _viewModel.Time = " & Thời gian: " + action;
                }
                else { return; }
            }
            else
            {
                var actiontime = await DisplayActionSheet("Chọn thời gian", "Hủy", null, new string[] { "Theo ngày", "Theo tuần", "Theo tháng", "Theo quý", "Theo năm" });
                // Same cancel handling as the other branch: returning early avoids reloading with
                // unchanged codes.
                if (actiontime != null && actiontime != "Hủy" && string.IsNullOrEmpty(actiontime) != true)
                {
                    if (actiontime == "Theo ngày") { timetype = "day"; }
                    if (actiontime == "Theo tuần") { timetype = "week"; }
                    if (actiontime == "Theo tháng") { timetype = "month"; }
                    if (actiontime == "Theo quý") { timetype = "quarter"; }
                    if (actiontime == "Theo năm") { timetype = "year"; }
                    TimeName = actiontime;
                    _viewModel.Time = " & Thời gian: " + actiontime;
                }
                else { return; }
            }
            //Request
            _viewModel.LoadDataPreview(rptName, scopetype, timetype, true, false);
        }

        private async void OnFilterClickInput(object sender, EventArgs e)
        {
            var actionscope = await DisplayActionSheet("Chọn phạm vi", "Hủy", null, new string[] { "Bưu cục", "Khu vực", "Hệ thống" });
            // Cancel, null or empty leaves scopetype and the label unchanged and does no request.
            if (actionscope != null && actionscope != "Hủy" && string.IsNullOrEmpty(actionscope) != true)
            {
                if (actionscope == "Bưu cục") { scopetype = "BC"; }
                if (actionscope == "Khu vực") { scopetype = "KV"; }
                if (actionscope == "Hệ thống") { scopetype = "HT"; }
                // The label shows the chosen option text directly, while scopetype holds its code
                // for the query.
                _viewModel.Scope = "Phạm vi: " + actionscope;
                //Request
                _viewModel.LoadDataPreview(rptName, scopetype, timetype, true, false);
            }
        }

        /// <summary>
        /// Loads the page layout from its XAML resource; it must run before Title and
        /// BindingContext are set in the constructor.
        /// </summary>
        private void InitializeComponent() => global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ReportMasterPage));
    }
}
