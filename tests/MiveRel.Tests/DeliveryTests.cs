/*
 * Drives the delivery and delivery-return screens through AppDriver as a logged-in delivery user.
 * Each test checks what the screens show and what the stub server stores afterwards. xUnit builds
 * a new instance, and so a new AppDriver, for each test and calls Dispose after it. The helpers
 * read the open detail page's view model, look parcels up on the server and find rows by parcel
 * number, so tests name parcels instead of row positions.
 */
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
    /// Jobs 6 and 7: delivery and delivery return, with photo, position and signature.
    /// phat01's delivery book: MV00000017 (forwarded by NV004, co-inspection, two COD items),
    /// MV00000010, MV00000011, MV00000014 (one failed attempt); MV00000012/13 are delivered.
    /// </summary>
    public class DeliveryTests : IDisposable
    {
        private readonly AppDriver _app = new AppDriver();

        public void Dispose()
        {
            _app.Dispose();
        }

        /// <summary>
        /// Casts the top page's binding context, so it throws unless a delivery detail page is on
        /// top.
        /// </summary>
        private DeliveryDetailViewModel Detail => (DeliveryDetailViewModel)_app.Top.BindingContext;

        private Parcel Stored(string id) => _app.Server.Data.Find(id);

        /// <summary>
        /// Logs in as phat01, whose book the class summary lists, and opens the menu entry with
        /// that id: 2 for deliveries and 19 for delivery returns in the tests below.
        /// </summary>
        private void Open(int id)
        {
            _app.Login("phat01");
            _app.OpenMenu(id);
        }

        /// <summary>
        /// Rows(null) reads the page's list; the cast fails if any row is not a delivery item.
        /// </summary>
        private List<string> Ids() => _app.Rows(null).Cast<DeliveryItemViewModel>().Select(r => r.MailerId).ToList();

        private void OpenParcel(string id)
        {
            // The index comes from the list as it stands now, so it follows the rows as earlier
            // saves remove them.
            _app.TapRow(null, Ids().IndexOf(id));
            Assert.Equal(id, Detail.MailerId);
        }

        /// <summary>
        /// Taps the icon at the end of the parcel's row (accept, reject or forward).
        /// </summary>
        private void TapIcon(string id)
        {
            // The cell is the one whose bound parcel number matches, and its single inner Grid is
            // taken as the icon; Single throws if there are none or several. The tree is read
            // inside AndroidSystem.Invoke and the tap is raised through _app.Run.
            var list = _app.Find<ListView>(null);
            var icon = AndroidSystem.Invoke(() => ((Grid)((ITemplatedItemsView<Cell>)list).TemplatedItems.OfType<ViewCell>()
                .Single(c => ((DeliveryItemViewModel)c.BindingContext).MailerId == id).View).Children.OfType<Grid>().Single());
            _app.Run(() => icon.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(icon));
        }

        private static string DeviceFile(string name, byte first)
        {
            // Writes four bytes under the device data folder; the first byte lets callers make
            // files that differ, and the bytes are later compared with what the server stored.
            string path = Path.Combine(DeviceSettings.DataFolder, name);
            File.WriteAllBytes(path, new byte[] { first, 1, 2, 3 });
            return path;
        }

        [Fact]
        public void Delivery_AcceptOpenPickTheItemsTakenPhotoAddressAndSign_SaveCompletesItAndItLeavesTheList()
        {
            // Menu 2 lists the book in the order the class summary gives, the forwarded parcel
            // first.
            Open(2);
            Assert.Equal(new[] { "MV00000017", "MV00000010", "MV00000011", "MV00000014" }, Ids());
            // The choice is answered before TapIcon, the step that asks for it; acceptance is then
            // checked on the server's copy.
            _app.Answer("Chấp nhận");
            TapIcon("MV00000017");
            Assert.Equal("Thông báo: Thao tác thực hiện thành công!", _app.Alerts.Last());
            Assert.True(Stored("MV00000017").IsAccepted);

            OpenParcel("MV00000017");
            Assert.Equal(("Trịnh Thị Ngọc", "Quận 1", "8 Hai Bà Trưng"), (Detail.DeliveryTo, Detail.District, Detail.Address));
            // Choosing the delivered status on a parcel with COD items opens the COD selection
            // page; tapping row 0 marks the first of its two items, which is why the stored flags
            // later read true, false.
            _app.Pick("Trạng thái", "Đã phát");
            Assert.IsType<SelectCODSPC>(_app.Top);
            _app.TapRow(null, 0);
            _app.Toolbar("Lưu");
            // The file named in DeviceSettings.CameraImage is what the last assertions expect the
            // server to hold as the photo.
            DeviceSettings.CameraImage = DeviceFile("photo.jpg", 0xFF);
            _app.Click("Chụp ảnh");
            (DeviceSettings.Latitude, DeviceSettings.Longitude) = (10.776, 106.703);
            // The location lookup fills province, district and ward from the position just set.
            _app.Click("Lấy địa chỉ");
            Assert.Equal(("TP. Hồ Chí Minh", "Quận 1", "Phường Bến Nghé"), (Detail.Province, Detail.District, Detail.Ward));
            // Sign returns the signature's bytes, compared at the end with the server's stored
            // signature file.
            var signature = _app.Sign();
            Assert.True(Detail.IsHasPicture && Detail.IsHasSigningImage);
            _app.Click("Lưu");

            Assert.Equal("Thông báo: Thành công", _app.Alerts.Last());
            // A successful save goes back to the list, which no longer holds the delivered parcel.
            Assert.IsType<DeliveryPage>(_app.Top);
            Assert.Equal(new[] { "MV00000010", "MV00000011", "MV00000014" }, Ids());
            var p = Stored("MV00000017");
            // Status "6" is what a completed delivery stores; 26740 is the ward id saved after the
            // location lookup.
            Assert.Equal(("6", "Trịnh Thị Ngọc", "26740", 400000m), (p.Status, p.DeliveryTo, p.Mailer.ReceiveWardID, p.Mailer.TotalReceipt));
            Assert.Equal(new[] { true, false }, p.MailerCODDetail.Select(c => c.IsCustomerSelected));
            // Photo and signature are server files keyed by the ids the parcel keeps in Picture
            // and SignPicture.
            Assert.Equal(File.ReadAllBytes(DeviceSettings.CameraImage), _app.Server.Data.Files[p.Picture]);
            Assert.Equal(signature, _app.Server.Data.Files[p.SignPicture]);
        }

        [Fact]
        public void DeliveryReturn_ConfirmTheSecondAttemptAndSign_TheServerRecordsTheReturn()
        {
            // Menu 19 opens the delivery-return list, not the delivery book.
            Open(19);
            Assert.IsType<DeliveryReturnPage>(_app.Top);
            OpenParcel("MV00000014");
            // One earlier attempt is on record, so saving asks to confirm a second.
            Assert.Single(Detail.DeliveryInfo);
            _app.Pick("Trạng thái", "Đã phát");
            _app.Type("Người nhận", "Công ty TNHH Minh Long");
            var signature = _app.Sign();
            // "Có" answers that confirmation; the two-alert check below shows it was asked before
            // the success message.
            _app.Answer("Có");
            _app.Click("Lưu");

            Assert.Equal(new[] { "Xác nhận: Xác nhận phát lần 2?", "Thông báo: Thành công" }, _app.Alerts.TakeLast(2));
            Assert.IsType<DeliveryReturnPage>(_app.Top);
            Assert.DoesNotContain("MV00000014", Ids());
            var p = Stored("MV00000014");
            // A return stores status "7", and the new attempt brings the count to 2.
            Assert.Equal(("7", "Công ty TNHH Minh Long", 2), (p.Status, p.DeliveryTo, p.Attempts.Count));
            Assert.Equal(signature, _app.Server.Data.Files[p.SignPicture]);
        }

        [Fact]
        public void SavingWithoutStatusOrReceiver_ShowsTheMessage_AndTheReasonListNeedsAFailedStatus()
        {
            Open(2);
            OpenParcel("MV00000011");
            _app.Click("Lưu");
            Assert.Equal(AppDriver.Error(GlobalParameter.REQUIRE_STATUS_STRING), _app.Alerts.Last());
            // The reason field asks for a status first too.
            _app.Tap("Lý do");
            Assert.Equal(AppDriver.Error(GlobalParameter.REQUIRE_STATUS_STRING), _app.Alerts.Last());

            _app.Pick("Trạng thái", "Đã phát");
            // With a delivered status the reason tap opens nothing: the detail page stays on top.
            _app.Tap("Lý do");
            Assert.IsType<DeliveryDetailPage>(_app.Top);
            // A blank receiver makes the save fail, and the stored status stays at the book's "5".
            _app.Type("Người nhận", "");
            _app.Click("Lưu");
            Assert.Equal(AppDriver.Error(GlobalParameter.REQUIRE_DELEVERY_TO_STRING), _app.Alerts.Last());
            Assert.Equal("5", Stored("MV00000011").Status);

            _app.Pick("Trạng thái", "Phát không thành công");
            _app.Pick("Lý do", "Sai địa chỉ");
            // Changing the district clears the ward, so an old ward can't be saved with the new
            // district.
            _app.Pick("Quận/Huyện", "Quận 7");
            Assert.Equal("", Detail.Ward);
            _app.Pick("Phường/Xã", "Phường Tân Phong");
            _app.Type("Địa chỉ", "5 Nguyễn Lương Bằng");
            // A failed attempt stores status "8" with the reason and the corrected address, and
            // the parcel stays listed for another try.
            _app.Click("Lưu");
            var p = Stored("MV00000011");
            Assert.Equal(("8", "R02", "778", "27487", "5 Nguyễn Lương Bằng"), (p.Status, p.ReasonNoteID, p.Mailer.ReceiveDistrictID, p.Mailer.ReceiveWardID, p.Mailer.DetailAddress));
            Assert.Contains("MV00000011", Ids());

            OpenParcel("MV00000011");
            // "Không" to the second-attempt question cancels the save, so no attempt is added.
            _app.Answer("Không");
            _app.Click("Lưu");
            Assert.Equal("Xác nhận: Xác nhận phát lần 2?", _app.Alerts.Last());
            Assert.Single(Stored("MV00000011").Attempts);
        }

        [Fact]
        public void Forward_NeedsAnEmployee_ThenHandsTheParcelOn_RejectGivesItBack_ButNotOnceAccepted()
        {
            // A copy of the parcel NV004 forwarded, under a new number, so one can be rejected
            // while the other is accepted.
            var copy = Store.Copy<Parcel>(Stored("MV00000017"));
            copy.Mailer.MailerID = "MV00000099";
            _app.Server.Data.Parcels.Add(copy);
            Open(2);
            _app.Answer("Chuyển thư");
            TapIcon("MV00000010");
            Assert.IsType<SelectEmployeePage>(_app.Top);
            _app.Pick("Bưu cục", "Bưu cục Quận 3");
            _app.Pick("Nhân viên nhận", "NV011");
            // Switching the office back drops the employee picked from the other one: its label
            // goes and saving asks for an employee.
            _app.Pick("Bưu cục", "Bưu cục Quận 1");
            Assert.DoesNotContain("NV011-Võ Thị Hoa", _app.Views<Label>().Select(l => l.Text));
            _app.Toolbar("Lưu");
            Assert.Equal(AppDriver.Error("Vui lòng chọn nhân viên nhận!"), _app.Alerts.Last());
            _app.Pick("Nhân viên nhận", "NV004");
            _app.Toolbar("Lưu");

            Assert.Equal("Thông báo: Thao tác thực hiện thành công!", _app.Alerts.Last());
            // The parcel now belongs to NV004, with the user's own id NV002 recorded as the
            // sender.
            Assert.Equal(("NV004", "NV002"), (Stored("MV00000010").DeliveryEmployeeID, Stored("MV00000010").FromEmployeeID));
            // The forwarded parcel leaves the list only after a refresh.
            _app.Toolbar("Làm mới");
            Assert.DoesNotContain("MV00000010", Ids());

            _app.Answer("Từ chối");
            TapIcon("MV00000099");
            // Rejecting hands the parcel back: status "2" and no employee.
            Assert.Equal(("2", null), (Stored("MV00000099").Status, Stored("MV00000099").DeliveryEmployeeID));
            _app.Toolbar("Làm mới");
            Assert.DoesNotContain("MV00000099", Ids());

            // Once accepted, a reject is refused with a message naming the parcel, which keeps
            // status "5" and its employee.
            _app.Answer("Chấp nhận");
            TapIcon("MV00000017");
            _app.Answer("Từ chối");
            TapIcon("MV00000017");
            Assert.Equal("Thông báo: Bưu phẩm MV00000017 đã nhận đi phát, không thể trả lại", _app.Alerts.Last());
            Assert.Equal(("5", "NV002"), (Stored("MV00000017").Status, Stored("MV00000017").DeliveryEmployeeID));
        }

        [Fact]
        public void TheListSearchesAndPages()
        {
            // 25 copies of a parcel from this book dated two days back; the last is then moved 31
            // days back.
            var seed = _app.Server.Data.Find("MV00000011");
            for (int i = 0; i < 25; i++)
            {
                var copy = Store.Copy<Parcel>(seed);
                copy.Mailer.MailerID = "MV3" + i.ToString("D7");
                copy.DocumentDate = DateTime.Today.AddDays(-2);
                _app.Server.Data.Parcels.Add(copy);
            }
            _app.Server.Data.Parcels.Last().DocumentDate = DateTime.Today.AddDays(-31);
            Open(2);
            Assert.Equal(GlobalParameter.PAGE_SIZE, Ids().Count);
            // A scroll while offline adds no rows; the next online scroll loads the rest.
            _app.Offline(() => _app.ScrollToEnd(null));
            Assert.Equal(GlobalParameter.PAGE_SIZE, Ids().Count);
            _app.ScrollToEnd(null);
            // 4 own parcels + 25 copies = 29, and 28 are listed, so the copy 31 days back is left
            // out.
            Assert.Equal(28, Ids().Distinct().Count());

            _app.Type("Tìm kiếm", "giày");
            _app.Click("Tìm");
            // The search text matches one parcel.
            Assert.Equal("MV00000010", Ids().Single());

            _app.Type("Tìm kiếm", "");
            // "Trong ngày" keeps only parcels whose document date is today.
            _app.Toolbar("Trong ngày");
            Assert.NotEmpty(Ids());
            Assert.All(Ids(), id => Assert.Equal(DateTime.Today, Stored(id).DocumentDate.Value.Date));
        }

        [Fact]
        public void NoGpsFix_ShowsTheMessage_AndBackingOutOfTheCameraTakesNoPhoto()
        {
            Open(2);
            OpenParcel("MV00000011");
            (DeviceSettings.Latitude, DeviceSettings.Longitude) = (null, null);
            _app.Click("Lấy địa chỉ");
            // With no position the lookup reports the error and the address stays as it was.
            Assert.Equal(AppDriver.Error(GlobalParameter.FAILED_GET_LOCATION_STRING), _app.Alerts.Last());
            Assert.Equal("60 Nam Kỳ Khởi Nghĩa", Detail.Address);
            // The test supplies no camera image here, and no picture is recorded.
            _app.Click("Chụp ảnh");
            Assert.False(Detail.IsHasPicture);
        }
    }
}
