/*
 * Drives the app's tracking, dashboard, report, profile, password and report-browser pages through
 * AppDriver, and checks what they show against the server's Store. Every test runs under a fixed
 * device id that is set before the driver is built. Dispose puts the previous id back and clears
 * any scanned code. Open signs in and opens a menu by ID, Rows reads the page's first list, and
 * Stored reads the server's trackings kept for the test device. AppDriver.Answer is called ahead
 * of the action whose sheet or question it answers.
 */
using Acr.UserDialogs;
using API.Models;
using MiveRel.Pages;
using MiveRel.Portable.Commons;
using MiveRel.Server;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace MiveRel.Tests
{
    /// <summary>
    /// Jobs 8, 14, 16, 22 and 23: tracking, the BI dashboard, reports, the profile and password,
    /// and the report browser. Lists without x:Name are the page's first ListView (key null).
    /// </summary>
    public class TrackingReportTests : IDisposable
    {
        private const string Device = "358240051111110";
        /// <summary>
        /// Kept so that Dispose can restore the device id other tests use.
        /// </summary>
        private readonly string _device = DeviceSettings.DeviceId;
        private readonly AppDriver _app;

        public TrackingReportTests()
        {
            // Set before AppDriver is built, so the app starts with this id.
            DeviceSettings.DeviceId = Device;
            _app = new AppDriver();
        }

        public void Dispose()
        {
            _app.Dispose();
            DeviceSettings.DeviceId = _device;
            DeviceSettings.ScannedCode = null;
        }

        private void Open(int menuId, string user = "admin", string office = "BC001")
        {
            _app.Login(user, office);
            _app.OpenMenu(menuId);
        }

        /// <summary>
        /// Null picks the page's first ListView; its items are cast to the row type the caller
        /// names.
        /// </summary>
        private List<T> Rows<T>() => _app.Rows(null).Cast<T>().ToList();

        /// <summary>
        /// Read directly from the server, so it shows what a page stored or removed.
        /// </summary>
        private List<TrackingM> Stored() => _app.Server.Data.Trackings.Where(t => t.DeviceID == Device).ToList();

        #region Job 8: tracking

        [Fact]
        public void Tracking_AddsAParcel_OpensItsCarrierPage_StopsFollowingIt_AndShowsTheDeviceId()
        {
            // Menu 3 is tracking; nothing is followed yet, so the add panel shows.
            Open(3);
            Assert.Empty(Rows<TrackingM>());
            Assert.True(_app.Find<StackLayout>("sltAdd").IsVisible);

            _app.Toolbar("Thêm");
            _app.Tap("MiveRel Express");
            // The provider is picked by its name in the list, and "VNPost" is stored as "VNP".
            _app.TapRow(null, Rows<string>().IndexOf("VNPost"));
            // Lower-case input is stored in upper case.
            _app.Type("txtMailerID", "eb987654321vn");
            _app.Type("Tiêu đề", "Quà sinh nhật");
            _app.Click("Lưu");

            var stored = Stored().Single();
            Assert.Equal(("EB987654321VN", "VNP", "Quà sinh nhật"), (stored.MailerID, stored.ProviderID, stored.Title));
            Assert.IsType<TrackingPage>(_app.Top);
            Assert.Equal("EB987654321VN", Rows<TrackingM>().Single().MailerID);
            Assert.False(_app.Find<StackLayout>("sltAdd").IsVisible);

            // Opening the row loads the carrier page, with the number and provider in its query.
            _app.TapRow(null, 0);
            var url = ((UrlWebViewSource)_app.Find<WebView>("webview").Source).Url;
            Assert.EndsWith("?mailerid=EB987654321VN&providerid=VNP", url);

            // Unfollowing removes the parcel from both the list and the server.
            _app.Toolbar("Bỏ theo dõi");
            Assert.IsType<TrackingPage>(_app.Top);
            Assert.Empty(Rows<TrackingM>());
            Assert.Empty(Stored());

            _app.Toolbar("Thông tin");
            Assert.IsType<AppInfo>(_app.Top);
            // The info page is expected to show the device id as a label.
            _app.Find<Label>(Device);
        }

        [Fact]
        public void TrackingList_HoldsOnlyThisDevicesParcels_PagesByTwenty_AndSearches()
        {
            // Adds 25 trackings for this device; "D8" gives MV00000001 to MV00000025, and every
            // fifth one (5, 10, 15, 20, 25) is titled "Sách".
            for (int i = 1; i <= 25; i++)
            {
                _app.Server.Data.Trackings.Add(new TrackingM { DeviceID = Device, MailerID = "MV" + i.ToString("D8"), Title = i % 5 == 0 ? "Sách" : "Áo", ProviderID = "MV" });
            }
            Open(3);
            // The first load holds twenty rows; scrolling to the end loads the other five with no
            // repeats.
            Assert.Equal(20, Rows<TrackingM>().Count);

            _app.ScrollToEnd(null);
            Assert.Equal(25, Rows<TrackingM>().Select(t => t.MailerID).Distinct().Count());
            Assert.All(Rows<TrackingM>(), t => Assert.Equal(Device, t.DeviceID));

            // Lower-case "sách" finds the titles "Sách", so the search ignores case.
            _app.Type("Tìm kiếm", "sách");
            _app.Click("Tìm");
            Assert.Equal(new[] { "MV00000005", "MV00000010", "MV00000015", "MV00000020", "MV00000025" }, Rows<TrackingM>().Select(t => t.MailerID));
        }

        [Fact]
        public void AddingATracking_NeedsANumber_TakesAScannedOne_AndRefusesOneAlreadyFollowed()
        {
            Open(3);
            _app.Toolbar("Thêm");
            // Saving with no number is refused and stores nothing.
            _app.Click("Lưu");
            Assert.Equal(AppDriver.Error("Vui lòng nhập số vận đơn!"), _app.Alerts.Last());
            Assert.Empty(Stored());

            // The scan returns this code; the entry shows it in upper case, and saving stores it
            // under provider "MV".
            DeviceSettings.ScannedCode = "vn555666777vn";
            _app.Click("Quét");
            Assert.Equal("VN555666777VN", _app.Find<Entry>("txtMailerID").Text);
            _app.Click("Lưu");
            Assert.Equal(("VN555666777VN", "MV"), (Stored().Single().MailerID, Stored().Single().ProviderID));

            _app.Toolbar("Thêm");
            // Scanning the same code again and saving is refused; the page stays open, and only
            // the one tracking remains.
            _app.Click("Quét");
            _app.Click("Lưu");
            Assert.Equal(AppDriver.Error("Bưu phẩm VN555666777VN đã có trong danh sách theo dõi"), _app.Alerts.Last());
            Assert.IsType<AddingMailerTracking>(_app.Top);
            Assert.Single(Stored());

            _app.Back();
            // The add page is opened while offline. Saving then reports an error with
            // ExtendedType.PROVIDER_TYPE, the loading indicator must be off, and still only one
            // tracking is stored.
            _app.Offline(() => _app.Toolbar("Thêm"));
            _app.Type("txtMailerID", "VN111222333VN");
            _app.Click("Lưu");
            Assert.Equal(AppDriver.Error(ExtendedType.PROVIDER_TYPE), _app.Alerts.Last());
            Assert.False(UserDialogs.IsLoading);
            Assert.Single(Stored());
        }

        #endregion

        #region Jobs 14 and 16: BI dashboard, reports

        [Fact]
        public void Dashboard_ShowsTheSignedInUsersLink()
        {
            // hn01 at BC101 opens menu 9; the web view's URL must be that user's DashBoardLink
            // from the Store.
            Open(9, "hn01", "BC101");

            Assert.Equal(_app.Server.Data.Users.Single(u => u.UserId == "hn01").DashBoardLink, ((UrlWebViewSource)_app.Find<WebView>(null).Source).Url);
        }

        [Fact]
        public void Reports_PageOpens()
        {
            Open(11);

            Assert.IsType<ReportPage>(_app.Top);
            _app.Find<Label>("Báo cáo");
        }

        #endregion

        #region Job 22: profile and password

        [Fact]
        public void Profile_ShowsTheServersProfile_AndAChangedPasswordIsTheNextLogins()
        {
            // Menu 17 is the profile; the labels come from phat01's seed data.
            Open(17, "phat01");
            _app.Find<Label>("Trần Văn Bình");
            _app.Find<Label>("Mã nhân viên: NV002");
            _app.Find<Label>("Nhóm người dùng: Nhân viên phát");

            _app.Toolbar("Đổi mật khẩu");
            _app.Type("Mật khẩu cũ", ServerFixture.Password);
            // The new password contains '&' and a space, and must be stored as typed and work at
            // the next sign-in.
            _app.Type("Mật khẩu mới", "m&i 2026");
            _app.Type("Nhập lại mật khẩu mới", "m&i 2026");
            _app.Click("Đổi mật khẩu");

            Assert.IsType<UserProfile>(_app.Top);
            Assert.Equal("m&i 2026", _app.Server.Data.Users.Single(u => u.UserId == "phat01").Password);
            _app.Tap("Đăng xuất", _app.Menu);
            _app.Login("phat01", password: "m&i 2026");
            Assert.IsType<HomePage>(_app.Top);
        }

        [Fact]
        public void ChangingPassword_NeedsEveryField_MatchingNewOnes_AndTheRightOldOne()
        {
            Open(17);
            // The first attempt leaves the confirmation empty; the three checks follow in order:
            // every field filled, new ones matching, the right old one.
            _app.Click("Đổi mật khẩu");
            _app.Type("Mật khẩu cũ", "sai");
            _app.Type("Mật khẩu mới", "abc");
            _app.Click("Đổi mật khẩu");
            Assert.Equal(AppDriver.Error("Vui lòng nhập đầy đủ mật khẩu"), _app.Alerts.Last());

            _app.Type("Nhập lại mật khẩu mới", "abd");
            _app.Click("Đổi mật khẩu");
            Assert.Equal(AppDriver.Error("Mật khẩu mới không khớp!"), _app.Alerts.Last());

            _app.Type("Nhập lại mật khẩu mới", "abc");
            _app.Click("Đổi mật khẩu");
            Assert.Equal(AppDriver.Error("Mật khẩu cũ không đúng"), _app.Alerts.Last());
            Assert.IsType<ChangePasswordPage>(_app.Top);
            // admin's password in the Store stays the seed one after all three refusals.
            Assert.Equal(ServerFixture.Password, _app.Server.Data.Users.Single(u => u.UserId == "admin").Password);
        }

        #endregion

        #region Job 23: report browser

        [Fact]
        public void ReportBrowser_SummaryByScopeAndPeriod_ThenBreakdown_ThenParcels()
        {
            // Parcels accepted in this month's period, counted from 'from' inclusive to 'to'
            // exclusive.
            var (from, to) = Store.Period("month");
            bool InMonth(Parcel p) => p.Mailer.AcceptDate >= from && p.Mailer.AcceptDate < to;
            // Twenty copies of the first customer's first parcel of the month, each with its own
            // "MV3" number, give that customer a list long enough to need more than one load.
            var first = _app.Server.Data.Parcels.Where(InMonth).OrderBy(p => p.Mailer.SenderID).First();
            for (int i = 0; i < 20; i++)
            {
                var copy = Store.Copy<Parcel>(first);
                copy.Mailer.MailerID = "MV3" + i.ToString("D7");
                _app.Server.Data.Parcels.Add(copy);
            }
            var month = _app.Server.Data.Parcels.Where(InMonth).ToList();
            // Each summary figure is the parcel count, then " BP - ", then the money total of
            // their amounts.
            string Figure(IEnumerable<Parcel> parcels) => parcels.Count() + " BP - " + Store.Money(parcels.Sum(p => p.Mailer.Amount));

            Open(18);
            // Menu 18 lists five reports, and the first one opens the summary.
            Assert.Equal(new[] { "TH", "SL", "DT", "TON", "DB" }, Rows<ReportModel>().Select(r => r.No));
            _app.TapRow(null, 0);
            Assert.Equal("Báo cáo tổng hợp", _app.Top.Title);
            // Each answer comes before the toolbar action that opens its sheet: this month for
            // time, then the whole system for scope.
            _app.Answer("Tháng này");
            _app.Toolbar("Thời gian");
            _app.Answer("Hệ thống");
            _app.Toolbar("Phạm vi");
            var summary = Rows<ReportModel>().Single();
            // The whole system gives one row, ID "HT", with the figure for all the month's
            // parcels.
            Assert.Equal(("HT", Figure(month)), (summary.ID, summary.No));

            _app.TapRow(null, 0);
            // Scope by customer gives one row per SenderID, in order, each with its own figure.
            _app.Answer("Khách hàng");
            _app.Toolbar("Phạm vi");
            var customers = month.GroupBy(p => p.Mailer.SenderID).OrderBy(g => g.Key).ToList();
            Assert.Equal(customers.Select(g => (g.Key, Figure(g))), Rows<ReportModel>().Select(r => (r.ID, r.No)));

            _app.TapRow(null, 0);
            var customer = _app.Find<Label>("Khách hàng: " + customers[0].First().Mailer.SenderName);
            // A load that fails offline must not lose or repeat rows; the next scroll, made
            // online, loads the rest, and the IDs must match the customer's parcels exactly.
            _app.Offline(() => _app.ScrollToEnd(null));
            _app.ScrollToEnd(null);
            Assert.Equal(customers[0].Select(p => p.ID).OrderBy(id => id), Rows<ReportModelDetail>().Select(r => r.ID).OrderBy(id => id));
            var parcel = Rows<ReportModelDetail>()[0];
            // The row's visible texts are its LText1 and LText2.
            Assert.Equal(new[] { parcel.LText1, parcel.LText2 }, _app.RowTexts(null, 0));

            // Changing the scope to status lists every parcel of the month and clears the customer
            // label.
            _app.Answer("Tình trạng");
            _app.Toolbar("Phạm vi");
            _app.ScrollToEnd(null);
            Assert.Equal(month.Select(p => p.ID).OrderBy(id => id), Rows<ReportModelDetail>().Select(r => r.ID).OrderBy(id => id));
            Assert.Empty(customer.Text);
        }

        [Fact]
        public void EvolutionReport_TakesItsOwnTimeUnits_AndACancelledSheetKeepsThePeriod()
        {
            Open(18);
            // Row 4 is the evolution report.
            _app.TapRow(null, 4);
            // No answer is given, so the time sheet is cancelled; it offers the evolution's own
            // units, and the period label still reads today.
            _app.Toolbar("Thời gian");
            Assert.Equal("Chọn thời gian: Theo ngày | Theo tuần | Theo tháng | Theo quý | Theo năm", _app.Alerts.Last());
            _app.Find<Label>(" & Thời gian: Hôm nay");

            _app.Answer("Theo tháng");
            _app.Toolbar("Thời gian");
            var rows = Rows<ReportModel>();
            // Monthly row IDs end in "-01", and their counts add up to every BC001 parcel in the
            // Store.
            Assert.All(rows, r => Assert.EndsWith("-01", r.ID));
            Assert.Equal(_app.Server.Data.Parcels.Count(p => p.Mailer.PostOfficeAcceptID == "BC001"), rows.Sum(r => int.Parse(r.No)));

            _app.Answer("Theo quý");
            _app.Toolbar("Thời gian");
            Assert.NotEmpty(Rows<ReportModel>());
            // Quarterly row IDs end in -01-01, -04-01, -07-01 or -10-01.
            Assert.All(Rows<ReportModel>(), r => Assert.Matches("-(01|04|07|10)-01$", r.ID));
        }

        #endregion
    }
}
