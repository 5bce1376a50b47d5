/*
 * Shows the detail list of one report, narrowed by a first scope value, a second grouping and a
 * time period, and lets the user change the period or the grouping. The constructor stores the
 * query keys and builds the header labels on the view model. Each appearance runs
 * LoadDataDetailMailer with the stored keys. Refresh and both pickers call
 * LoadDataDetailMailerPreview with (true, false), and reaching the last row calls it with (false,
 * true). The pickers turn displayed labels into short keys in Time and Scope2, which every later
 * load reads.
 */
using System;
using Xamarin.Forms;
using API.Models;
using MiveRel.Commons;
using MiveRel.ViewModels;
using MiveRel.Pages.Extensions;
using MiveRel.Portable.Commons;


namespace MiveRel.Pages
{
    public partial class ReportDetailMailerPage : ContentPage
    {
        private string RptName;
        private string Scope1;
        /// <summary>
        /// The constructor overwrites this with its scope2 argument, so "TT" holds only until then.
        /// </summary>
        private string Scope2 = "TT"; // mặc định
        private string Time;
        private string ScopeValue1;
        private string ScopeValue2;
        /// <summary>
        /// One instance is created with the page; every load and header label goes through it.
        /// </summary>
        private DBReportVM _viewModel = new DBReportVM();

        public delegate void ItemSelectedDelegate(object sender, object itemselect);

        public event ItemSelectedDelegate ItemSelected; 

        public ReportDetailMailerPage(string rptname, string scope1, 
            string time, string timeName, string scopevalue1, string scope2, string scopevalue2, string scope2Name, string scopevalue2Name)
        {
            InitializeComponent();
            RptName = rptname;
            Scope1 = scope1;
            Scope2 = scope2;
            Time = time;
            ScopeValue1 = scopevalue1;
            ScopeValue2 = scopevalue2;

            // Example: timeName "Tuần này" gives " & Thời gian: Tuần này"; the period picker later
            // rebuilds this label the same way from its own choice.
            _viewModel.ScopeValue2Name = scope2Name + ": " + scopevalue2Name;
            _viewModel.Time = " & Thời gian: " + timeName;
            _viewModel.Scope = "Phạm vi: " + Scope1 + " " + ScopeValue1;

            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
          
            // Runs before base.OnAppearing and on every appearance, using whatever Time and Scope2
            // the pickers last set.
            _viewModel.LoadDataDetailMailer(RptName, Scope1, ScopeValue1,Scope2, ScopeValue2, Time);
            base.OnAppearing();
        }

        private void OnRefreshClick(object sender,EventArgs e)
        {
            _viewModel.LoadDataDetailMailerPreview(RptName, Scope1, ScopeValue1, Scope2, ScopeValue2, Time,true,false);
        }

        private void PreviewList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            int _count = _viewModel.PreviewListDetail.Count;

            // Skipping while busy keeps repeated appearances of the last row from stacking loads;
            // an empty list has no last row to compare.
            if ((_viewModel.IsBusy == true) || (_count == 0))
            {
                return;
            }

            if (e.Item == _viewModel.PreviewListDetail[_count - 1])
            {
               _viewModel.LoadDataDetailMailerPreview(RptName, Scope1, ScopeValue1, Scope2, ScopeValue2, Time,false,true);
            }
        }

        private void Selected_ItemTapped(object sender, ItemTappedEventArgs e)
        {
           
        }

        private async void OnSelectActionClick(object sender, EventArgs e)
        {
            // Each label maps to one time key, for example "Tháng trước" to "lastmonth"; the
            // checks are separate ifs, but the labels are distinct, so at most one matches.
            string action = await DisplayActionSheet("Chọn thời gian", "Hủy", null, "Hôm nay", "Tuần này", "Tháng này", "Quý này", "Năm nay"
                , "Hôm qua", "Tuần trước", "Tháng trước", "Quý trước", "Năm trước");

            if (action == "Hủy" || String.IsNullOrEmpty(action))
            {
                return;
            }

            if (action == "Hôm nay")
            {
                Time = "day";
            }
            if (action == "Tuần này")
            {
                Time = "week";
            }
            if (action == "Tháng này")
            {
                Time = "month";
            }
            if (action == "Quý này")
            {
                Time = "quarter";
            }
            if (action == "Năm nay")
            {
                Time = "year";
            }

            if (action == "Hôm qua")
            {
                Time = "yesterday";
            }
            if (action == "Tuần trước")
            {
                Time = "lastweek";
            }
            if (action == "Tháng trước")
            {
                Time = "lastmonth";
            }
            if (action == "Quý trước")
            {
                Time = "lastquarter";
            }
            if (action == "Năm trước")
            {
                Time = "lastyear";
            }

            // The header shows the chosen label itself, not the key.
            _viewModel.Time = " & Thời gian: " + action;
           
            _viewModel.LoadDataDetailMailerPreview(RptName, Scope1, ScopeValue1, Scope2, ScopeValue2, Time, true,false);
        }
           
        


        private async void OnFilterClickInput(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("Chọn phạm vi (2)", "Hủy", null, "Tình trạng", "Khách hàng", "Dịch vụ", "DV đặc biệt");

            if (action == "Hủy" || String.IsNullOrEmpty(action))
            {
                return;
            }

            // The new grouping clears the old one's value and its label, so the page lists the
            // parcels of its first scope and period.
            ScopeValue2 = string.Empty;
            _viewModel.ScopeValue2Name = string.Empty;
            // Maps the label to a grouping key, for example "Khách hàng" to "KH"; past the cancel
            // check, any of the four offered labels sets Scope2.
            if (action == "Tình trạng")
            {
                Scope2 = "TT";
            }

            if (action == "Khách hàng")
            {
                Scope2 = "KH";
            }

            if (action == "Dịch vụ")
            {
                Scope2 = "DV";
            }

            if (action == "DV đặc biệt")
            {
                Scope2 = "DVDB";
            }

            // The scope header is rebuilt from the first value plus the grouping label, replacing
            // the constructor's form that began with Scope1.
            _viewModel.Scope = "Phạm vi: " + ScopeValue1 + " + " + action;
            _viewModel.LoadDataDetailMailerPreview(RptName, Scope1, ScopeValue1, Scope2, ScopeValue2, Time, true, false);


        }
    }
}
