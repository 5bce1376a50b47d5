/*
 * Drives the parcel screens the way a user would: AppDriver signs in, opens menus, types, picks
 * and taps, and each test then checks both the view models and what the stub server stored. The
 * helpers find the tabbed page through the root detail's navigation stack, so Open must run before
 * Tabs, ViewModel or Input are read. Import tests build a real .xlsx with ClosedXML, write it to
 * the documents folder, pick it from the app's file list and read the preview rows. Dispose tears
 * the driver down, clears any scanned code and deletes every file the test wrote.
 */
using System.Collections;
using Android.App;
using API.Models;
using ClosedXML.Excel;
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
    /// Jobs 12, 13 and 15: parcel management, import and the parcel look-up. Lists and entries
    /// have no x:Name: a list is found by the collection it shows, an entry by its placeholder.
    /// </summary>
    public class MailerManagementTests : IDisposable
    {
        /// <summary>
        /// A new driver for each test, since xUnit creates a fresh instance of the class per test.
        /// </summary>
        private readonly AppDriver _app = new AppDriver();
        /// <summary>
        /// Folder that Document writes into; the import tests expect the app's file list to show
        /// files from here.
        /// </summary>
        private readonly string _documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// Every path Document creates, so Dispose can delete it whether the test passed or failed.
        /// </summary>
        private readonly List<string> _files = new List<string>();

        public void Dispose()
        {
            _app.Dispose();
            // ScannedCode is static device state set by the scan test; clearing it keeps a stale
            // code out of later tests.
            DeviceSettings.ScannedCode = null;
            _files.ForEach(File.Delete);
        }

        #region Helpers

        /// <summary>
        /// Logs in with the driver's default user, then picks a menu item: 7 opens parcel
        /// management, 8 import and 10 the look-up.
        /// </summary>
        private void Open(int menuId)
        {
            _app.Login();
            _app.OpenMenu(menuId);
        }

        /// <summary>
        /// Casts the first page on the detail's stack; this throws if the open menu did not push a
        /// TabbedPage.
        /// </summary>
        private TabbedPage Tabs => (TabbedPage)_app.Root.Detail.Navigation.NavigationStack[0];

        private MailerManagementViewModel ViewModel => (MailerManagementViewModel)Tabs.BindingContext;

        private MailerManagementItemViewModel Input => ViewModel.Input;

        private void ShowTab(int index)
        {
            // Tab 0 is the list and tab 1 the edit form, as the tests use them.
            _app.Run(() => Tabs.CurrentPage = Tabs.Children[index]);
        }

        /// <summary>
        /// Parcel numbers of the preview rows, in the order the list shows them.
        /// </summary>
        private List<string> Listed() => ViewModel.PreviewList.Select(r => r.MailerCurrent.LText1).ToList();

        /// <summary>
        /// Taps the last tappable part of a row ("Sửa" or "Xóa") in the list that shows the items.
        /// </summary>
        private void TapRowButton(IEnumerable items, int row)
        {
            // Single throws unless exactly one ListView is bound to that very collection, so the
            // reference passed picks the list.
            _app.TapRowButton(_app.Views<ListView>().Single(l => l.ItemsSource == items), row);
        }

        private void OpenNumber(string number)
        {
            // The number goes into the entry found by its placeholder; the tests type it in lower
            // case as well.
            _app.Type("Số bưu phẩm", number);
            _app.Click("Tìm");
        }

        /// <summary>
        /// Reads the server's own record, so asserts see what was saved rather than what the page
        /// shows.
        /// </summary>
        private Parcel Stored(string id) => _app.Server.Data.Find(id);

        private string Document(string extension, byte[] data)
        {
            // A GUID in "N" form gives each file a unique name, so tests never pick up each
            // other's files.
            string path = Path.Combine(_documents, "import-" + Guid.NewGuid().ToString("N") + extension);
            File.WriteAllBytes(path, data);
            _files.Add(path);
            return path;
        }

        private static byte[] Workbook(params object[][] rows)
        {
            using (var book = new XLWorkbook())
            using (var stream = new MemoryStream())
            {
                var sheet = book.AddWorksheet("Import");
                // ClosedXML cells are 1-based, so rows[0][0] lands in A1; the first array is the
                // header row.
                for (int r = 0; r < rows.Length; r++)
                {
                    for (int c = 0; c < rows[r].Length; c++)
                    {
                        sheet.Cell(r + 1, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
                    }
                }
                // The workbook is saved into memory and its bytes returned, so callers choose the
                // file name and extension.
                book.SaveAs(stream);
                return stream.ToArray();
            }
        }

        private void PickAndImport(string path)
        {
            _app.Click("Chọn file");
            // The picker rows are file view models; the written file is found by its full path.
            var files = _app.Rows(null).Cast<FileItemViewModel>().ToList();
            _app.TapRow(null, files.FindIndex(f => f.Path == path));
            // The chosen path must reach the file entry before Import is pressed.
            Assert.Equal(path, _app.Find<Entry>("Chọn file excel (.xlsx)").Text);
            _app.Click("Import");
        }

        #endregion

        #region Job 12: parcel management

        [Fact]
        public void ParcelManagement_EditsATappedParcel_RepricesIt_SavesIt_AndTheListShowsIt()
        {
            Open(7);
            // Server order, not number order: MV00000004 comes before MV00000003.
            Assert.Equal(new[] { "MV00000001", "MV00000002", "MV00000004", "MV00000003" }, Listed());

            TapRowButton(ViewModel.PreviewList, 0);
            // The opened parcel's number can't be edited; 800 g prices to 56,320.
            Assert.Equal(("MV00000001", false, "Hà Nội", "Quận Hoàn Kiếm", "Phường Hàng Bạc", 800m, "56,320"),
                (Input.MailerId, Input.IsEnabled, Input.PostOfficeReceive, Input.District, Input.Ward, decimal.Parse(Input.Weight), Input.Amount));
            // Changing the weight to 2500 reprices at once, before any save.
            _app.Fill("Trọng lượng (gram)", "2500");
            Assert.Equal("88,990", Input.Amount);
            // Adding the hand-delivery service raises the amount by 11,000, from 88,990 to 99,990.
            _app.Tap("Thêm");
            _app.Pick("Chọn dịch vụ", "Phát tận tay");
            _app.Click("Lưu");
            Assert.Equal("99,990", Input.Amount);
            // Removing row 0 drops the other service and leaves only PTT, so the amount falls by
            // 5,500 to 94,490.
            TapRowButton(Input.MailerService, 0);
            Assert.Equal("PTT", Assert.Single(Input.MailerService).ServiceID);
            Assert.Equal("94,490", Input.Amount);
            _app.Toolbar("Lưu");

            Assert.Equal(GlobalParameter.NOTIFY_CAPTION_STRING + ": " + GlobalParameter.SUCCESS_MESSAGE_STRING, _app.Alerts.Last());
            var stored = Stored("MV00000001");
            // The stored record carries the new weight, service and amount, and its status is "1".
            Assert.Equal((2500m, "PTT", 94490m, "1"), (stored.Mailer.RealWeight, Assert.Single(stored.MailerService).ServiceID, stored.Mailer.Amount, stored.Status));
            ShowTab(0);
            // The list only shows the new amount and status after a refresh.
            _app.Toolbar("Làm mới");
            var row = ViewModel.PreviewList.Single(r => r.MailerCurrent.LText1 == "MV00000001").MailerCurrent;
            Assert.Equal(("94,490", "Đã chấp nhận"), (row.RText1, row.RText2));
        }

        [Fact]
        public void TypedNumber_Opens_ThePickersAndSizeReprice_AndTheSaveStoresTheirIds()
        {
            Open(7);
            ShowTab(1);
            // A lower-case number still opens the parcel, shown as MV00000003.
            OpenNumber("mv00000003");
            Assert.Equal(("MV00000003", "Lê Văn Hùng", "Chi hộ tiền mặt", "72,600"), (Input.MailerId, Input.ReceiverName, Input.CashPayment, Input.Amount));

            _app.Pick("Tỉnh nhận", "TP. Hồ Chí Minh");
            // Picking a new province clears district and ward, so both must be picked again.
            Assert.Equal(("", ""), (Input.District, Input.Ward));
            _app.Pick("Quận/Huyện", "Quận 3");
            _app.Pick("Phường/Xã", "Phường 9");
            _app.Pick("Dịch vụ", "Phát trong ngày");
            _app.Pick("Khách hàng", "KH002");
            _app.Pick("Nhân viên", "NV004");
            _app.Pick("Thanh toán", "Chi hộ chuyển khoản");
            _app.Type("Số tiền thanh toán", "150000");
            // Sizes of 30 × 20 × 20 reprice to 48,400, and the server stores a Weight of 2000.
            _app.Fill("Dài", "30");
            _app.Fill("Rộng", "20");
            _app.Fill("Cao", "20");
            Assert.Equal("48,400", Input.Amount);
            _app.Toolbar("Lưu");

            var m = Stored("MV00000003").Mailer;
            // Each picker's display text is saved as its id, e.g. "TP. Hồ Chí Minh" as "79".
            Assert.Equal(("PTN", "KH002", "NV004", "79", "770", "27142", "CK", 150000m), (m.ServiceTypeID, m.SenderID, m.EmployeeID, m.ReceiveProvinceID, m.ReceiveDistrictID, m.ReceiveWardID, m.CashPaymentID, m.CashPaymentAmt));
            Assert.Equal((2000m, 48400m), (m.Weight, m.Amount));
        }

        [Fact]
        public void AddingACODLine_AndRemovingACODInvoiceOrAForwardingLine_RemovesOnlyThatLine_AndReprices()
        {
            Open(7);
            TapRowButton(ViewModel.PreviewList, Listed().IndexOf("MV00000002"));
            Assert.Equal(2, Input.MailerCOD.Count);
            Assert.Equal(2, Input.MailerForward.Count);
            decimal before = decimal.Parse(Input.Amount);

            // Several "Thêm" labels exist; the COD one is the label whose parent layout also holds
            // "Hàng COD".
            var addCod = _app.Views<Label>().Single(l => l.Text == "Thêm" && ((Layout<View>)l.Parent).Children.OfType<Label>().Any(o => o.Text == "Hàng COD"));
            // The tap is sent straight to the label's recognizer, inside Run like the other direct
            // UI changes here.
            _app.Run(() => addCod.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(addCod));
            _app.Type("Số lượng", "2");
            _app.Type("Tiền hàng", "300000");
            _app.Type("Nội dung", "Sách");
            _app.Pick("Điện thoại - điện tử", "Sách");
            _app.Click("Lưu");
            // The new line joins the existing COD detail line, making two.
            Assert.Equal(2, Input.MailerCODDetail.Count);
            // Removes the first COD invoice and the second forwarding line; the asserts below show
            // only those went.
            TapRowButton(Input.MailerCOD, 0);
            TapRowButton(Input.MailerForward, 1);
            _app.Toolbar("Lưu");

            var stored = Stored("MV00000002");
            Assert.Equal(new[] { "Váy đầm", "Sách" }, stored.MailerCODDetail.Select(d => d.Contents));
            Assert.Equal("HD000102", Assert.Single(stored.MailerCOD).InvoiceID);
            Assert.Equal("BC002", Assert.Single(stored.MailerForward).PostOfficeID);
            // Less the removed invoice's 35,200, plus the new line's COD fee of 3,000 with 10% VAT.
            Assert.Equal(before - 35200m + 3300m, stored.Mailer.Amount);
            // The form shows the server's saved amount, formatted by Store.Money.
            Assert.Equal(Store.Money(stored.Mailer.Amount), Input.Amount);
        }

        [Fact]
        public void TheList_FollowsThePeriodAndTheSearch_AndPagesOnScroll()
        {
            Open(7);
            // The day's view holds only MV00000001 among the seeded parcels.
            _app.Toolbar("Trong ngày");
            Assert.Equal(new[] { "MV00000001" }, Listed());

            // The store is locked while 20 parcels, PG0 to PG19, are added, so any reader that
            // locks it never sees a half-filled list.
            lock (_app.Server.Data)
            {
                for (int i = 0; i < 20; i++)
                {
                    _app.Server.Data.AddParcel(new QuickInputModel { MailerID = "PG" + i, CustomerID = "KH001", ServiceTypeID = "CPN", MailerTypeID = "HH", ReceiveProvinceID = "79", RealWeight = 300 }, "QI");
                }
            }
            _app.Toolbar("Trong tháng");
            // The month's first page holds exactly PAGE_SIZE rows.
            Assert.Equal(GlobalParameter.PAGE_SIZE, Listed().Count);
            // The first scroll runs offline and must not load anything; the second loads the rest.
            _app.Offline(() => _app.ScrollToEnd(null));
            _app.ScrollToEnd(null);
            // 24 is the 4 seeded parcels plus the 20 added.
            Assert.Equal(24, Listed().Distinct().Count());

            // "Lan" matches the receiver Nguyễn Thị Lan of MV00000001.
            _app.Type("Tìm kiếm", "Lan");
            _app.Click("Tìm");
            Assert.Equal(new[] { "MV00000001" }, Listed());
        }

        [Fact]
        public void ScannedUnknownOrEmptyNumbers_AndSaving_NeedAParcelThisOfficeMayStillEdit()
        {
            Open(7);
            ShowTab(1);
            // Searching with an empty number and saving with no parcel open both give the
            // empty-number error.
            _app.Click("Tìm");
            Assert.Equal(AppDriver.Error(GlobalParameter.MAILER_NO_NULL_MESSAGE_STRING), _app.Alerts.Last());
            _app.Toolbar("Lưu");
            Assert.Equal(AppDriver.Error(GlobalParameter.MAILER_NO_NULL_MESSAGE_STRING), _app.Alerts.Last());
            OpenNumber("MV99999999");
            Assert.Equal(AppDriver.Error("Không tìm thấy bưu phẩm MV99999999"), _app.Alerts.Last());

            // Set before Quét, so the scan returns this code.
            DeviceSettings.ScannedCode = "MV00000001";
            _app.Click("Quét");
            Assert.Equal(("MV00000001", "Nguyễn Thị Lan"), (Input.MailerId, Input.ReceiverName));
            // An emptied weight entry keeps the last weight, 800.
            _app.Fill("Trọng lượng (gram)", "");
            Assert.Equal(800m, decimal.Parse(Input.Weight));

            OpenNumber("MV00000005");
            Assert.Equal("Võ Thị Mai", Input.ReceiverName);
            _app.Toolbar("Lưu");
            // MV00000005 has status "4", which this office may no longer edit; the save is refused
            // and the status stays.
            Assert.Equal(AppDriver.Error("Bưu phẩm MV00000005 không được phép sửa"), _app.Alerts.Last());
            Assert.Equal("4", Stored("MV00000005").Status);
        }

        #endregion

        #region Job 13: import

        [Fact]
        public void Import_PicksAWorkbookFromDocuments_UploadsIt_AndPreviewsTheRowsTheServerRead()
        {
            // A header row and two parcel rows; the second names KH999, a customer the server
            // doesn't know.
            string path = Document(".xlsx", Workbook(
                new object[] { "MailerID", "CustomerID", "ReceiverName", "ServiceTypeID", "ReceiveProvinceID", "Weight", "CODAmount" },
                new object[] { "IMP777", "KH002", "Đỗ Văn Long", "COD", "79", 500, 300000 },
                new object[] { "IMP778", "KH999", "Lê Hoa", "CPN", "01", 800, 0 }));
            Open(8);

            PickAndImport(path);

            var rows = _app.Rows(null).Cast<MailerCurrentModel>().Select(r => (r.LText1, r.RText2)).ToList();
            // The failed row is labelled "Dòng 3" because the header counts as row 1, and its
            // right text is the server's reason.
            Assert.Equal(new[] { ("IMP777", "Mới nhập"), ("Dòng 3: IMP778", "Khách hàng 'KH999' không tồn tại") }, rows);
            var stored = Stored("IMP777").Mailer;
            // An imported parcel is stored with input type IMP, the office BC001 and its COD
            // amount.
            Assert.Equal(("IMP", "BC001", 300000m), (stored.InputType, stored.PostOfficeAcceptID, stored.CODAmount));
            // The rejected row is not stored.
            Assert.DoesNotContain(_app.Server.Data.Parcels, p => p.ID == "IMP778");
        }

        [Fact]
        public void Import_OfAnotherFileType_OrOfAFileThatIsNoWorkbook_ShowsTheMessage()
        {
            string message = AppDriver.Error("File không hợp lệ! Vui lòng chọn file excel(.xlsx)");
            Open(8);

            // The .csv extension alone is refused, before any upload reaches the server.
            PickAndImport(Document(".csv", Workbook(new object[] { "MailerID" })));
            Assert.Equal(message, _app.Alerts.Last());
            Assert.Empty(_app.Server.Data.Files);

            // Three bytes named .xlsx are not a workbook: same message, and no preview rows.
            PickAndImport(Document(".xlsx", new byte[] { 1, 2, 3 }));
            Assert.Equal(message, _app.Alerts.Last());
            Assert.Empty(_app.Rows(null));
        }

        #endregion

        #region Job 15: parcel look-up

        [Fact]
        public void ParcelLookUp_ShowsATypedParcelsDetailsAndHistory_AndClearEmptiesTheSearch()
        {
            Open(10);
            var vm = (QueryPageViewModel)_app.Top.BindingContext;

            // A lower-case number still finds MV00000012.
            _app.Type("Nhập mã bưu phẩm", "mv00000012");
            _app.Click("Tìm");

            Assert.True(vm.IsHasResult);
            Assert.Equal(("Shop thời trang Hoa Mai", "Hồ Thị Thu", "Đã phát", "Bưu cục Quận 1"), (vm.SenderName, vm.DeliveryTo, vm.DeliveryStatus, vm.PostOfficeDelivery));
            // The history rows follow the server's history, in the same order.
            Assert.Equal(Stored("MV00000012").History.Select(h => h.StatusName), _app.Rows(null).Cast<TrackingModelDetail>().Select(h => h.StatusName));
            var list = _app.Find<ListView>(null);
            Assert.True(list.IsVisible);
            // The list header's labels are read through AndroidSystem.Invoke, like the other
            // direct view reads here.
            Assert.Contains("Mã bưu phẩm: MV00000012", AndroidSystem.Invoke(() => _app.Views<Label>(list.HeaderElement).Select(l => l.Text).ToList()));

            // Xóa clears both the view model's keyword and the search bar's text.
            _app.Click("Xóa");
            Assert.Equal(("", ""), (vm.KeyWord, _app.Find<SearchBar>("Nhập mã bưu phẩm").Text));
        }

        [Fact]
        public void ParcelLookUp_OfAnUnknownNumber_ShowsTheNoResultState()
        {
            Open(10);
            var vm = (QueryPageViewModel)_app.Top.BindingContext;
            // A found parcel first, so the test proves an unknown number clears the earlier result
            // instead of never showing one.
            _app.Type("Nhập mã bưu phẩm", "MV00000001");
            _app.Click("Tìm");

            _app.Type("Nhập mã bưu phẩm", "MV99999999");
            _app.Click("Tìm");

            Assert.True(_app.Find<Label>("Không tìm thấy bưu phẩm").IsVisible);
            Assert.False(_app.Find<ListView>(null).IsVisible);
            Assert.False(vm.IsHasResult);
        }

        #endregion
    }
}
