/*
 * Drives the Home dashboard and the quick-input tabbed page. Home's tiles are checked against the
 * stub store's summaries for each period, and tapping a tile must open the matching list with that
 * period. Quick input is filled, priced, saved to the server, then handed from its list tab to a
 * delivery book; other tests cover its validation messages, what the COD and service buttons need
 * first, and the list's paging and search. QuickInput and Input read the last page of the detail
 * stack, so they hold only while quick input is open.
 */
using API.Models;
using Android.App;
using MiveRel.Pages;
using MiveRel.Portable.Commons;
using MiveRel.Server;
using MiveRel.ViewModels;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace MiveRel.Tests
{
    /// <summary>
    /// Jobs 4 (Home) and 5 (Quick input), from the menu through their pages.
    /// </summary>
    public class HomeQuickInputTests : IDisposable
    {
        private readonly AppDriver _app = new AppDriver();

        public void Dispose()
        {
            _app.Dispose();
        }

        #region Helpers

        private void Open(int id)
        {
            _app.Login();
            _app.OpenMenu(id);
        }

        /// <summary>
        /// The tiles of a Home section, as "name=value".
        /// </summary>
        private List<string> Tiles(string section)
        {
            // A section grid holds row grids, each holding tile grids; a tile's label texts are
            // joined with "=" to match Expected.
            var grid = _app.Find<Grid>(section);
            return AndroidSystem.Invoke(() => grid.Children.OfType<Grid>().SelectMany(g => g.Children.OfType<Grid>())
                .Select(t => string.Join("=", t.Children.OfType<Grid>().SelectMany(c => c.Children.OfType<Label>()).Select(l => l.Text))).ToList());
        }

        /// <summary>
        /// Values are formatted with N0, as the tiles show them.
        /// </summary>
        private static List<string> Expected(List<DBItemInfo> items) => items.Select(i => i.Name + "=" + i.Value.ToString("N0")).ToList();

        private TabbedPage QuickInput => (TabbedPage)_app.Root.Detail.Navigation.NavigationStack.Last();

        private QuickInputItemViewModel Input => ((QuickInputPageViewModel)QuickInput.BindingContext).Input;

        private void ListTab()
        {
            // Children[0] is the list tab.
            _app.Run(() => QuickInput.CurrentPage = QuickInput.Children[0]);
        }

        private List<string> ListIds() => _app.Rows(null).Cast<CurrentMailItemViewModel>().Select(r => r.CurrentMailer.MailerID).ToList();

        private void AddService(string name)
        {
            // AddServiceLabel opens the add-service form; picking and saving adds a line to
            // Input.MailerService.
            _app.Tap("AddServiceLabel");
            _app.Pick("Chọn dịch vụ", name);
            _app.Click("Lưu");
        }

        /// <summary>
        /// The address and weight the COD and service buttons need, for a COD parcel to Quận 3.
        /// </summary>
        private void CodParcel()
        {
            _app.Fill("WeightTextBox", "500");
            _app.Pick("Khách hàng", "KH002");
            _app.Pick("Tỉnh/Thành phố nhận", "TP. Hồ Chí Minh");
            _app.Pick("Quận/Huyện", "Quận 3");
            _app.Pick("Phường/Xã", "Phường 9");
            _app.Pick("Dịch vụ", "Phát hàng thu tiền");
            // Picking the service is applied asynchronously, so the wait lasts until the model's
            // service type reads COD.
            _app.WaitFor(() => Input.CurrentQuickInputModel?.ServiceTypeID == "COD");
        }

        #endregion

        [Fact]
        public void Home_ShowsTheFourSections_EachPickerReloadsItsPeriod_AndATileOpensItsListEveryTime()
        {
            // Menu 0 opens Home on the day period.
            Open(0);
            var store = _app.Server.Data;
            Assert.Equal(Expected(store.Summary("day")), Tiles("StatisticsGrid"));
            Assert.Equal(Expected(store.QuickInputSummary("day", "Quantity")), Tiles("MailerInputGrid"));

            // Each of the four pickers is set to the quarter index of FILTER_TYPES_VALUE, and each
            // grid must reload from its own summary.
            foreach (var picker in new[] { "StatisticsPicker", "DeliveryPicker", "MailerInputPicker", "CostPicker" })
            {
                var view = _app.Find<Picker>(picker);
                _app.Run(() => view.SelectedIndex = GlobalParameter.FILTER_TYPES_VALUE.IndexOf("quarter"));
            }
            Assert.Equal(Expected(store.Summary("quarter")), Tiles("StatisticsGrid"));
            Assert.Equal(Expected(store.DeliverySummary("quarter")), Tiles("DeliveryGrid"));
            Assert.Equal(Expected(store.QuickInputSummary("quarter", "Quantity")), Tiles("MailerInputGrid"));
            Assert.Equal(Expected(store.QuickInputSummary("quarter", "Amount")), Tiles("CostGrid"));

            // Twice, because a tile must open its list every time, not just the first.
            for (int i = 0; i < 2; i++)
            {
                _app.Tap("Bưu phẩm phát");
                var delivery = Assert.IsType<DeliveryPage>(_app.Top);
                Assert.Equal("quarter", ((DeliveryPageViewModel)delivery.BindingContext).FilterType);
                _app.Back();
                Assert.IsType<HomePage>(_app.Top);
            }
            // The first quantity tile opens quick input with the same period and group key, on the
            // list tab.
            var service = store.QuickInputSummary("quarter", "Quantity")[0];
            _app.Tap(service.Name);
            var list = (QuickInputPageViewModel)QuickInput.BindingContext;
            Assert.Equal(("quarter", service.GroupKey), (list.FilterType, list.GroupKey));
            Assert.Same(QuickInput.Children[0], QuickInput.CurrentPage);
        }

        [Fact]
        public void Home_ADeliveryTile_ListsJustTheParcelsItCounts_InEachPeriod()
        {
            var store = _app.Server.Data;
            var delivered = store.Parcels.Where(p => p.Status == "6").ToList();
            // A week and three months back: inside the lists' windows, outside any calendar week or quarter.
            delivered[0].DocumentDate = DateTime.Today.AddDays(-7).AddHours(8);
            delivered[1].DocumentDate = DateTime.Today.AddMonths(-3).AddHours(8);
            _app.Login("phat01");
            _app.OpenMenu(0);
            var picker = _app.Find<Picker>("DeliveryPicker");
            // For each period the tile's count must equal the rows its list opens, all of status
            // "6".
            foreach (var (period, count) in new[] { ("week", 1), ("month", 1), ("quarter", 2) })
            {
                _app.Run(() => picker.SelectedIndex = GlobalParameter.FILTER_TYPES_VALUE.IndexOf(period));
                Assert.Contains("Đã phát=" + count, Tiles("DeliveryGrid"));
                _app.Tap(_app.Views<Label>(_app.Find<Grid>("DeliveryGrid")).First(l => l.Text == "Đã phát"));
                var statuses = _app.Rows(null).Cast<DeliveryItemViewModel>().Select(r => store.Find(r.MailerId).Status);
                Assert.Equal(Enumerable.Repeat("6", count), statuses);
                _app.Back();
            }
        }

        [Fact]
        public void QuickInput_FilledInAnyOrder_IsPricedBySavedAndListed_AndHandedToTheDeliveryBook()
        {
            Open(1);
            // Fields are filled in an order other than the form's.
            _app.Fill("WeightTextBox", "1200");
            _app.Pick("Khách hàng", "KH001");
            _app.Pick("Tỉnh/Thành phố nhận", "Hà Nội");
            _app.Pick("Quận/Huyện", "Quận Hoàn Kiếm");
            _app.Pick("Phường/Xã", "Phường Hàng Bạc");
            _app.Pick("Dịch vụ", "Chuyển phát nhanh");
            _app.Pick("Loại bưu phẩm", "Tài liệu");
            _app.Pick("Loại COD", "Thu hộ tiền hàng và cước");
            _app.Fill("LenghtTextBox", "40");
            _app.Fill("WidthTextBox", "30");
            _app.Fill("HeightTextBox", "20");
            // "Tạo số" takes the next number from the server's MV counter, padded to eight digits.
            _app.Click("Tạo số");
            Assert.Equal("MV" + _app.Server.Data.Counters["MV"].ToString("D8"), Input.MailerId);
            // The scanned code is lowercase; the entry shows it uppercased.
            DeviceSettings.ScannedCode = "vn123456789";
            _app.Click("Quét");
            Assert.Equal("VN123456789", _app.Find<Entry>("Mã bưu phẩm").Text);

            _app.Tap("AddMailerCODLabel");
            _app.Type("Số lượng", "2");
            _app.Type("Tiền hàng", "300000");
            _app.Type("Nội dung", "Sách");
            _app.Pick("Điện thoại - điện tử", "Sách");
            _app.Click("Lưu");
            // A 300,000 COD line gets a 3,000 fee, 1%.
            _app.WaitFor(() => Input.MailerCOD.Count == 1 && Input.MailerCOD[0].CODFee == 3000);
            AddService("Báo phát");
            // The BB line is complete once its MailerID is set.
            _app.WaitFor(() => Input.MailerService.Count == 1 && Input.MailerService[0].MailerID != null);
            AddService("Hàng dễ vỡ");
            // The fragile line costs 19,200 and is removed at index 1 just after.
            _app.WaitFor(() => Input.MailerService.Count == 2 && Input.MailerService[1].SellingPrice == 19200);
            _app.TapRowButton(_app.Find<ListView>("MailerServiceList"), 1);
            _app.Type("Người nhận", "Nguyễn Thị Lan");
            _app.Type("Điện thoại người nhận", "0912345678");
            _app.Pick("Hình thức thu tiền", "Chi hộ tiền mặt");
            _app.Type("CashPaymentAmountTextBox", "50000");
            // 4000 g by volume, CPN to another province: 96,000 + 5,000 (BB) + 3,000 (COD) + 10% fuel, + 10% VAT.
            _app.WaitFor(() => Input.MailerService.Count == 1 && Input.Amount == 124960m.ToString("N0"));
            // Traced: 40 × 30 × 20 = 24,000; fuel applies to the 96,000 alone, 96,000 × 1.1 =
            // 105,600, + 5,000 + 3,000 = 113,600, × 1.1 = 124,960.
            _app.Find<Label>("Cước: " + 124960m.ToString("N0"));

            _app.Toolbar("Lưu");

            // The parcel is stored under the scanned number, which replaced the generated one.
            var parcel = _app.Server.Data.Find("VN123456789");
            var m = parcel.Mailer;
            Assert.Equal(("KH001", "TL", "CPN", "CODC", "00037", "Nguyễn Thị Lan"), (m.SenderID, m.MailerTypeID, m.ServiceTypeID, m.CODType, m.ReceiveWardID, m.ReceiverName));
            // RealWeight keeps the typed 1,200 while Weight holds the 4,000 from the dimensions.
            Assert.Equal((1200m, 4000m, 124960m, 300000m, "TM", 50000m), (m.RealWeight, m.Weight, m.Amount, m.CODAmount, m.CashPaymentID, m.CashPaymentAmt));
            Assert.Equal("BB", Assert.Single(parcel.MailerService).ServiceID);
            Assert.Equal(("SP04", 2), (parcel.MailerCODDetail[0].ProductTypeID, parcel.MailerCODDetail[0].Quantity));
            // After the save the form clears the number and the COD lines.
            Assert.True(string.IsNullOrEmpty(Input.MailerId));
            Assert.Empty(Input.MailerCOD);

            ListTab();
            Assert.Equal("VN123456789", ListIds()[0]);
            _app.TapRow(null, 0);
            // The answer is set before the toolbar item that asks for it.
            _app.Answer("Lên sổ phát");
            _app.Toolbar("Lên sổ phát");

            Assert.Equal("Thông báo: Đã giao 1 bưu phẩm cho " + _app.Server.Data.EmployeeName("NV001"), _app.Alerts.Last());
            // Handed to NV001 with status "5", and it leaves the list.
            Assert.Equal(("NV001", "5"), (parcel.DeliveryEmployeeID, parcel.Status));
            Assert.DoesNotContain("VN123456789", ListIds());
        }

        [Fact]
        public void QuickInput_WrongInput_ShowsTheCodesMessages_AndStoresNothing()
        {
            Open(1);
            // Taken first: no failed save may add a parcel.
            int stored = _app.Server.Data.Parcels.Count;

            _app.Toolbar("Lưu");
            Assert.Equal("Lỗi: " + GlobalParameter.MAILER_NO_NULL_MESSAGE_STRING, _app.Alerts.Last());

            // Typed lowercase, shown uppercased; AB-12 is refused, while AB12 gets past the number
            // check to the weight check.
            _app.Type("Mã bưu phẩm", "ab-12");
            Assert.Equal("AB-12", _app.Find<Entry>("Mã bưu phẩm").Text);
            _app.Toolbar("Lưu");
            Assert.Equal("Lỗi: " + GlobalParameter.MAILER_WRONG_FORMAT_MESSAGE_STRING, _app.Alerts.Last());

            _app.Type("Mã bưu phẩm", "AB12");
            _app.Fill("WeightTextBox", "abc");
            _app.Toolbar("Lưu");
            Assert.Equal("Lỗi: " + GlobalParameter.WRONG_WEIGHT_MESSAGE_STRING, _app.Alerts.Last());

            // Customer, address and COD service filled so the later checks are reached.
            CodParcel();
            _app.Toolbar("Lưu");
            Assert.Equal("Lỗi: Vui lòng nhập tên người nhận!", _app.Alerts.Last());
            _app.Type("Người nhận", "Trần Minh Tuấn");
            _app.Type("Điện thoại người nhận", "0908111222");
            _app.Toolbar("Lưu");
            // With a receiver set, the COD service still needs a COD line.
            Assert.Equal("Lỗi: " + GlobalParameter.COD_REQUIRE_ERROR_STRING, _app.Alerts.Last());

            // A cash payment method without an amount; the 450,000 line gets a 4,500 fee.
            _app.Pick("Hình thức thu tiền", "Chi hộ tiền mặt");
            _app.Tap("AddMailerCODLabel");
            _app.Type("Số lượng", "1");
            _app.Type("Tiền hàng", "450000");
            _app.Click("Lưu");
            _app.WaitFor(() => Input.MailerCOD.Count == 1 && Input.MailerCOD[0].CODFee == 4500);
            _app.Toolbar("Lưu");
            Assert.Equal("Lỗi: " + GlobalParameter.CASH_PAYMENT_AMOUNT_ERROR_STRING, _app.Alerts.Last());
            Assert.Equal(stored, _app.Server.Data.Parcels.Count);
        }

        [Fact]
        public void QuickInput_CodAndServiceButtonsNeedTheAddress_AServiceIsAddedOnce_AndARemovedCodLineIsRepriced()
        {
            Open(1);
            // The COD button needs a customer first, the service button a destination, and the
            // page stays on "Nhập".
            _app.Tap("AddMailerCODLabel");
            Assert.Equal("Lỗi: Vui lòng chọn khách hàng!", _app.Alerts.Last());
            _app.Pick("Khách hàng", "KH002");
            _app.Tap("AddServiceLabel");
            Assert.Equal("Lỗi: Vui lòng chọn nơi đến!", _app.Alerts.Last());
            Assert.Equal("Nhập", _app.Top.Title);

            CodParcel();
            AddService("Phát tận tay");
            _app.WaitFor(() => Input.MailerService.Count == 1);
            // The same service a second time is refused and the list keeps one line.
            AddService("Phát tận tay");
            Assert.Equal("Lỗi: Dịch vụ gia tăng này đã tồn tại", _app.Alerts.Last());
            Assert.Single(Input.MailerService);

            _app.Tap("AddMailerCODLabel");
            _app.Type("Số lượng", "1");
            _app.Type("Tiền hàng", "450000");
            _app.Click("Lưu");
            _app.WaitFor(() => Input.MailerCOD.Count == 1 && Input.MailerCOD[0].CODFee == 4500);
            var withCod = Input.Amount;
            // Removing the COD line drops its fee, so the amount changes.
            _app.TapRowButton(_app.Find<ListView>("MailerCODList"), 0);
            _app.WaitFor(() => Input.MailerCOD.Count == 0 && Input.Amount != withCod);
        }

        [Fact]
        public void QuickInputList_PagesSearches_AndAsksForASelection()
        {
            var store = _app.Server.Data;
            var seed = store.Find("MV00000001");
            // Copies keep the seed's status, office and accept date, so all 25 belong to the list.
            for (int i = 0; i < 25; i++)
            {
                var copy = Store.Copy<Parcel>(seed);
                copy.Mailer.MailerID = "MV3" + i.ToString("D7");
                store.Parcels.Add(copy);
            }
            Open(1);
            ListTab();
            Assert.Equal(GlobalParameter.PAGE_SIZE, ListIds().Count);

            // Offline scroll first, then the online scroll that loads the rest.
            _app.Offline(() => _app.ScrollToEnd(null));
            _app.ScrollToEnd(null);
            // The expected set rebuilds the list's rule from the store: status "0", accepted at
            // BC001 within seven days.
            var entered = store.Parcels.Where(p => p.Status == "0" && p.Mailer.PostOfficeAcceptID == "BC001" && p.Mailer.AcceptDate >= DateTime.Today.AddDays(-7));
            Assert.Equal(entered.Select(p => p.ID).OrderBy(id => id), ListIds().OrderBy(id => id));

            // A lowercase search still finds the number.
            _app.Type("Tìm kiếm", "mv00000002");
            _app.Click("Tìm");
            Assert.Equal(new[] { "MV00000002" }, ListIds());

            _app.Answer("Lên sổ phát");
            // Handing with nothing selected shows the message and the parcel stays at "0".
            _app.Toolbar("Lên sổ phát");
            Assert.Equal("Thông báo: Vui lòng chọn ít nhất 1 chuyến thư", _app.Alerts.Last());
            Assert.Equal("0", store.Find("MV00000002").Status);
        }
    }
}
