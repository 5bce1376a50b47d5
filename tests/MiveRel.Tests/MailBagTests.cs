/*
 * Covers the three mail-bag menus: sending selected parcels (4), receiving them (5) and handing
 * office mail to a delivery employee (6). Each runs through answers to prompts, a toolbar action
 * and, for some, a province, office or employee picker. Tests check the rows on screen and the
 * parcels the server stores; the rule tests check that no selection, a "Không" answer, a bad
 * destination or an office without employees moves nothing. Helpers find rows by parcel number or
 * picker text, and AddCopies grows a list past one page in a known order.
 */
using Acr.UserDialogs;
using MiveRel.Pages;
using MiveRel.Server;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace MiveRel.Tests
{
    /// <summary>
    /// Jobs 9, 10 and 11: sending mail bags (menu 4), receiving them (menu 5) and handing the mail
    /// at the post office to a delivery employee (menu 6).
    /// </summary>
    public class MailBagTests : IDisposable
    {
        private const string NoSelection = "Lỗi: Vui lòng chọn ít nhất 1 chuyến thư";
        private readonly AppDriver _app = new AppDriver();

        public void Dispose()
        {
            _app.Dispose();
        }

        #region Helpers

        /// <summary>
        /// Defaults to admin at BC001; the handover test later logs in as phat01 to see the book.
        /// </summary>
        private void Open(int id, string user = "admin", string office = "BC001")
        {
            _app.Login(user, office);
            _app.OpenMenu(id);
        }

        /// <summary>
        /// The parcel numbers of the rows of the list on screen.
        /// </summary>
        private List<string> Ids()
        {
            // List rows come in four item types; picker rows (provinces, offices, "id:name"
            // employees) fall through to ToString.
            return _app.Rows(null).Cast<object>().Select(row => row switch
            {
                SendMailerItemViewModel s => s.SendMailer.MailerID,
                ReceiveMailerItemViewModel r => r.ReceiveMailer.MailerID,
                CurrentMailItemViewModel c => c.CurrentMailer.MailerID,
                DeliveryItemViewModel d => d.MailerId,
                _ => row.ToString()
            }).ToList();
        }

        private void Select(params string[] ids)
        {
            foreach (string id in ids)
            {
                // The index is looked up again before each tap, as the list may change between
                // taps.
                _app.TapRow(null, Ids().IndexOf(id));
            }
        }

        /// <summary>
        /// Taps the picker row that starts with the text; the loading popup keeps the user's hands
        /// off the page until what the choice loads is there.
        /// </summary>
        private void Pick(string text)
        {
            // The first row starting with the text is tapped, then the test waits until the
            // loading popup is gone.
            _app.TapRow(null, Ids().FindIndex(t => t.StartsWith(text)));
            _app.WaitFor(() => !UserDialogs.IsLoading);
        }

        private void SendToOffice(string province, string office)
        {
            // "Gửi về tỉnh" leads to the province and office form; "Có" confirms its save.
            _app.Answer("Gửi về tỉnh");
            _app.Toolbar("Gửi thư");
            _app.Tap("Tỉnh/Thành phố");
            Pick(province);
            _app.Tap("Bưu cục");
            Pick(office);
            _app.Answer("Có");
            _app.Toolbar("Lưu");
        }

        private Parcel Parcel(string id) => _app.Server.Data.Find(id);

        /// <summary>
        /// More than a page of parcels standing as the seed parcel does, listed after it.
        /// </summary>
        private void AddCopies(string id, int count, string prefix = "MV2")
        {
            for (int i = 0; i < count; i++)
            {
                var copy = Store.Copy<Parcel>(Parcel(id));
                copy.Mailer.MailerID = prefix + i.ToString("D7");
                // Copy i is 1 + i minutes older than the seed: copy 0 one minute, copy 3 four, so
                // they list right after it in index order.
                copy.LastChange = Parcel(id).LastChange.AddMinutes(-1 - i);
                _app.Server.Data.Parcels.Add(copy);
            }
        }

        #endregion

        #region The jobs

        [Fact]
        public void Send_SelectedBagsGoToTheHub_OrToAProvincesPostOffice_AndLeaveTheList()
        {
            Open(4);
            // Initial order; MV00000004 comes before MV00000003.
            Assert.Equal(new[] { "MV00000001", "MV00000002", "MV00000004", "MV00000003" }, Ids());

            Select("MV00000001", "MV00000004");
            // Two answers: the send choice, then the confirmation.
            _app.Answer("Gửi về TTKT", "Có");
            _app.Toolbar("Gửi thư");

            Assert.Equal(new[] { "MV00000002", "MV00000003" }, Ids());
            // The hub send gives both parcels status "3", TTKT01 and the same new bag CT00000006.
            Assert.All(new[] { Parcel("MV00000001"), Parcel("MV00000004") }, p => Assert.Equal(("3", "TTKT01", "CT00000006"), (p.Status, p.ToPostOfficeID, p.BagID)));

            Select("MV00000003");
            SendToOffice("Đà Nẵng", "Bưu cục Hải Châu");

            Assert.IsType<SendMailerPage>(_app.Top);
            Assert.Equal(new[] { "MV00000002" }, Ids());
            // The next send gets the next bag, CT00000007, and status "4".
            Assert.Equal(("4", "BC201", "CT00000007"), (Parcel("MV00000003").Status, Parcel("MV00000003").ToPostOfficeID, Parcel("MV00000003").BagID));
            // No error alert was raised anywhere in the test.
            Assert.DoesNotContain(_app.Alerts, a => a.StartsWith(AppDriver.Error("")));
        }

        [Fact]
        public void Receive_OnlyOrIntoAnEmployeesBook_RunsTheChosenAction()
        {
            Open(5);
            Assert.Equal(new[] { "MV00000005", "MV00000006" }, Ids());

            Select("MV00000005");
            _app.Answer("Chỉ nhận thư", "Có");
            _app.Toolbar("Nhận thư");

            // Receiving only: status "2", current office BC001, no employee.
            Assert.Equal(("2", "BC001", null), (Parcel("MV00000005").Status, Parcel("MV00000005").Mailer.CurrentPostOfficeID, Parcel("MV00000005").DeliveryEmployeeID));
            Assert.Equal(new[] { "MV00000006" }, Ids());

            Select("MV00000006");
            _app.Answer("Nhận thư và lên sổ phát", "Có");
            _app.Toolbar("Nhận thư");
            // The employee picker rows read "id:name" and are matched by prefix.
            Assert.Contains("NV004:Phạm Văn Dũng", Ids());
            Pick("NV004");

            Assert.Equal(("5", "BC001", "NV004"), (Parcel("MV00000006").Status, Parcel("MV00000006").Mailer.CurrentPostOfficeID, Parcel("MV00000006").DeliveryEmployeeID));
            Assert.IsType<ReceiveMailerPage>(_app.Top);
            Assert.Empty(Ids());
            // An empty list shows its empty-state label.
            Assert.True(_app.Find<Label>("Không có chuyến thư nào").IsVisible);
            Assert.DoesNotContain(_app.Alerts, a => a.StartsWith(AppDriver.Error("")));
        }

        [Fact]
        public void MailAtTheOffice_HandedToAnEmployee_ShowsInTheirDeliveries()
        {
            Open(6);
            Assert.Equal(new[] { "MV00000002", "MV00000008", "MV00000009" }, Ids());
            var row = ((CurrentMailItemViewModel)_app.Rows(null)[0]).CurrentMailer;
            // A row shows the item's texts left first, then right.
            Assert.Equal(new[] { row.LText1, row.LText2, row.LText3, row.RText1, row.RText2 }, _app.RowTexts(null, 0));

            Select("MV00000008", "MV00000009");
            _app.Answer("Có");
            _app.Toolbar("Giao nhân viên phát");
            Pick("NV002");

            Assert.Equal(new[] { "MV00000002" }, Ids());
            Assert.Equal(("5", "NV002"), (Parcel("MV00000008").Status, Parcel("MV00000008").DeliveryEmployeeID));
            // Logs out through the menu; the receiving employee's book then lists both.
            _app.Tap("Đăng xuất", _app.Menu);
            Open(2, "phat01");
            Assert.Contains("MV00000008", Ids());
            Assert.Contains("MV00000009", Ids());
        }

        #endregion

        #region Rules and error paths

        [Fact]
        public void NothingMoves_WithoutASelection_OrWhenTheUserCancelsOrSaysNo()
        {
            Open(4);
            _app.Answer("Gửi về TTKT", "Có");
            _app.Toolbar("Gửi thư");
            Assert.Equal(NoSelection, _app.Alerts.Last());
            Select("MV00000001");
            _app.Toolbar("Gửi thư");
            // "Không" to the confirmation cancels the send.
            _app.Answer("Gửi về TTKT", "Không");
            _app.Toolbar("Gửi thư");

            _app.OpenMenu(5);
            _app.Answer("Chỉ nhận thư", "Có");
            _app.Toolbar("Nhận thư");
            Assert.Equal(NoSelection, _app.Alerts.Last());

            _app.OpenMenu(6);
            _app.Answer("Có");
            _app.Toolbar("Giao nhân viên phát");
            // Menu 6 asks for the employee before it checks the selection.
            Pick("NV002");
            Assert.Equal(NoSelection, _app.Alerts.Last());

            // None of the three parcels changed status.
            Assert.Equal(("0", "4", "2"), (Parcel("MV00000001").Status, Parcel("MV00000005").Status, Parcel("MV00000008").Status));
        }

        [Fact]
        public void TheDestination_NeedsAPostOfficeOfTheShownProvince_AndNotTheUsersOwn()
        {
            Open(4);
            Select("MV00000001");
            _app.Answer("Gửi về tỉnh");
            _app.Toolbar("Gửi thư");
            // Saving with no destination picked is refused.
            _app.Toolbar("Lưu");
            Assert.Equal("Lỗi: Vui lòng chọn nơi đến!", _app.Alerts.Last());

            _app.Tap("Tỉnh/Thành phố");
            Pick("TP. Hồ Chí Minh");
            _app.Tap("Bưu cục");
            Pick("Bưu cục Quận 1");
            // A new province clears the office, and the office picker then lists only that
            // province's offices.
            _app.Tap("Tỉnh/Thành phố");
            Pick("Hà Nội");
            var shownOffice = (Label)_app.Find<Label>("Bưu cục").Parent.LogicalChildren.Last();
            Assert.Equal(string.Empty, shownOffice.Text);
            _app.Tap("Bưu cục");
            Assert.Equal(new[] { "Bưu cục Hoàn Kiếm" }, Ids());
            _app.Back();

            _app.Tap("Tỉnh/Thành phố");
            Pick("TP. Hồ Chí Minh");
            _app.Tap("Bưu cục");
            // The user's own office is refused and the parcel stays at "0".
            Pick("Bưu cục Quận 1");
            _app.Answer("Có");
            _app.Toolbar("Lưu");

            Assert.Equal("Lỗi: Không thể gửi đến chính bưu cục đang đứng", _app.Alerts.Last());
            Assert.Equal("0", Parcel("MV00000001").Status);
        }

        [Fact]
        public void NoEmployeeAtTheOffice_ShowsTheMessage_AndNothingIsReceivedOrHandedOver()
        {
            // No employees at BC001 leaves both employee pickers without data.
            _app.Server.Data.Employees.RemoveAll(e => e.PostOfficeID == "BC001");
            Open(5);
            Select("MV00000005");
            _app.Answer("Nhận thư và lên sổ phát", "Có");
            _app.Toolbar("Nhận thư");
            Assert.Equal("Thông báo: Không thể lấy thông tin nhân viên", _app.Alerts.Last());
            Assert.IsType<ReceiveMailerPage>(_app.Top);

            _app.OpenMenu(6);
            Select("MV00000008");
            _app.Answer("Có");
            _app.Toolbar("Giao nhân viên phát");
            Assert.Equal("Thông báo: Không thể lấy thông tin nhân viên", _app.Alerts.Last());
            Assert.IsType<CurrentMailPage>(_app.Top);

            // Neither parcel moved.
            Assert.Equal(("4", "2"), (Parcel("MV00000005").Status, Parcel("MV00000008").Status));
        }

        [Fact]
        public void LongLists_PageOnTheLastRow_SearchAndRefreshStartOver()
        {
            // 24 copies + 4 = 28, shown 20 at a time.
            AddCopies("MV00000001", 24);
            Open(4);
            Assert.Equal(20, Ids().Count);
            _app.ScrollToEnd(null);
            Assert.Equal(28, Ids().Distinct().Count());
            // The search matches MV00000004 alone; clearing it and refreshing starts over at 20.
            _app.Type("Tìm kiếm", "sách");
            _app.Click("Tìm");
            Assert.Equal(new[] { "MV00000004" }, Ids());
            _app.Type("Tìm kiếm", "");
            _app.Toolbar("Làm mới");
            Assert.Equal(20, Ids().Count);

            // Menu 6: 3 + 24 = 27, with an offline scroll first.
            AddCopies("MV00000008", 24, "MV3");
            _app.OpenMenu(6);
            Assert.Equal(20, Ids().Count);
            _app.Offline(() => _app.ScrollToEnd(null));
            _app.ScrollToEnd(null);
            Assert.Equal(27, Ids().Distinct().Count());
            _app.Type("Tìm kiếm", "Tranh sơn mài");
            _app.Click("Tìm");
            Assert.Equal(new[] { "MV00000009" }, Ids());

            // Menu 5: 2 + 24 = 26.
            AddCopies("MV00000005", 24, "MV5");
            _app.OpenMenu(5);
            _app.Offline(() => _app.ScrollToEnd(null));
            _app.ScrollToEnd(null);
            Assert.Equal(26, Ids().Distinct().Count());
        }

        [Fact]
        public void LongLists_AfterAPickerReturns_ShowTheServersFirstPageInOrder()
        {
            AddCopies("MV00000001", 24);
            Open(4);
            Select("MV00000001");
            SendToOffice("Hà Nội", "Bưu cục Hoàn Kiếm");
            // After the seed is sent, the first page is copies 0 to 19 in order.
            Assert.Equal(Enumerable.Range(0, 20).Select(i => "MV2" + i.ToString("D7")), Ids());

            AddCopies("MV00000005", 24, "MV3");
            _app.OpenMenu(5);
            Select("MV00000005");
            _app.Answer("Nhận thư và lên sổ phát", "Có");
            _app.Toolbar("Nhận thư");
            Pick("NV004");
            // MV00000006 plus 19 copies makes the 20-row page.
            Assert.Equal(Enumerable.Range(0, 19).Select(i => "MV3" + i.ToString("D7")).Prepend("MV00000006"), Ids());

            AddCopies("MV00000008", 24, "MV4");
            _app.OpenMenu(6);
            Select("MV00000008");
            _app.Answer("Có");
            _app.Toolbar("Giao nhân viên phát");
            Pick("NV002");
            // Two remaining parcels plus 18 copies makes 20.
            Assert.Equal(new[] { "MV00000002", "MV00000009" }.Concat(Enumerable.Range(0, 18).Select(i => "MV4" + i.ToString("D7"))), Ids());
        }

        #endregion
    }
}
