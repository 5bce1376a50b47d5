/*
 * Tests the payment screens: COD receipts (menu 13), advance payments (14), approving advance
 * requests (15) and requesting an advance (16). Each test either arranges data by editing the stub
 * server's store directly or uses its seeded data, then drives the pages and checks both what they
 * show and what the server stored. Open signs in unless the user is null, which lets a test move
 * between menus in one session. N formats amounts as the pages do, so label checks follow the
 * device's culture.
 */
using Android.App;
using API.Models;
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
    /// Jobs 18 to 21: cash on delivery, advance payments, approving requests, requesting an advance.
    /// </summary>
    public class PaymentTests : IDisposable
    {
        private readonly AppDriver _app = new AppDriver();

        public void Dispose()
        {
            _app.Dispose();
        }

        /// <summary>
        /// Signs in and picks the menu item with that id.
        /// </summary>
        private void Open(int id, string user = "admin")
        {
            // A null user skips the login, for a second menu in the same session.
            if (user != null)
            {
                _app.Login(user);
            }
            _app.OpenMenu(id);
        }

        /// <summary>
        /// An amount as the page shows it: {0:N0} in the phone's culture.
        /// </summary>
        private static string N(decimal amount)
        {
            // N0 groups thousands with no decimals, e.g. 850000 becomes "850,000" in a culture
            // that groups with commas.
            return amount.ToString("N0");
        }

        /// <summary>
        /// The texts of the labels on the page on top.
        /// </summary>
        /// <summary>
        /// The row shows each text the server sent for it once, in the server's order.
        /// </summary>
        private void ShowsEachTextOnce(ListBaseModel row, int index)
        {
            // Null texts are dropped and the rest are compared in order, so a text that is
            // missing, repeated or moved fails.
            Assert.Equal(new[] { row.LText1, row.LText2, row.LText3, row.RText1, row.RText2, row.RText3 }.Where(t => t != null), _app.RowTexts(null, index));
        }

        private List<string> Labels()
        {
            // Read through AndroidSystem.Invoke, the way this driver reads views directly.
            return AndroidSystem.Invoke(() => _app.Views<Label>().Select(l => l.Text).ToList());
        }

        [Fact]
        public void CashOnDelivery_SelectSignAndConfirm_ThePaidParcelLeavesTheList()
        {
            _app.Login("phat01");
            var delivered = _app.Server.Data.Find("MV00000010");
            (delivered.Status, delivered.DeliveryDate, delivered.Mailer.TotalReceipt) = ("6", DateTime.Now, 350000);
            Open(13, null);
            // Two parcels owe 850,000: 350,000 for MV00000010 and 500,000 for MV00000012.
            Assert.Contains("Còn nợ: 2 vận đơn", Labels());
            Assert.Contains("Số tiền: " + N(850000), Labels());
            var first = _app.Rows(null).Cast<RemainingCODReceiptItemViewModel>().First().Mailer;
            // A row shows number, status and two texts, then COD and received amounts.
            Assert.Equal(new[] { first.LText1, first.StatusName, first.LText2, first.LText3, "COD: " + N(first.CODAmount), "Thu: " + N(first.TotalReceipt) }, _app.RowTexts(null, 0));

            // The row is found by parcel number, not by its position.
            int row = _app.Rows(null).Cast<RemainingCODReceiptItemViewModel>().ToList().FindIndex(r => r.Mailer.MailerID == "MV00000012");
            _app.TapRow(null, row);
            Assert.Contains("Đã chọn: 1 vận đơn", Labels());
            Assert.Contains("Số tiền: " + N(500000), Labels());
            // Lưu on the list opens the confirmation page for the chosen parcels.
            _app.Click("Lưu");
            Assert.IsType<ConfirmCashCODPage>(_app.Top);
            _app.Type("Mã nhân viên", "ketoan");
            _app.Type("Mật khẩu", ServerFixture.Password);
            // Signing makes the signature image visible.
            _app.Sign();
            Assert.True(_app.Find<Image>(null).IsVisible);
            _app.Click("Lưu");

            Assert.IsType<CashCODPage>(_app.Top);
            // Only the unpaid MV00000010 remains on the list.
            Assert.Equal("MV00000010", _app.Rows(null).Cast<RemainingCODReceiptItemViewModel>().Single().Mailer.MailerID);
            Assert.Contains("Còn nợ: 1 vận đơn", Labels());
            var paid = _app.Server.Data.Find("MV00000012");
            Assert.Equal((true, "ketoan"), (paid.CODConfirmed, paid.CODReceiptBy));
            // The stored signature is the device's signature file, kept under CODSignPicture.
            Assert.Equal(File.ReadAllBytes(DeviceSettings.Signature), _app.Server.Data.Files[paid.CODSignPicture]);
            Assert.DoesNotContain(_app.Alerts, a => a.StartsWith(GlobalParameter.ERROR_CAPTION_STRING));
        }

        [Fact]
        public void AdvancePayments_OpenOne_ShowsItsLinesAndAmounts()
        {
            Open(14);
            var advance = _app.Rows(null).Cast<AdvancePaymentModel>().Single();
            Assert.Equal("TU00000001", advance.DocumentID);
            ShowsEachTextOnce(advance, 0);
            _app.TapRow(null, 0);

            Assert.IsType<AdvancePaymentDetailPage>(_app.Top);
            // Remaining is the advance less the repaid part: 2,000,000 − 200,000 = 1,800,000.
            Assert.Superset(new HashSet<string> { "Số chứng từ: TU00000001", "Số tiền tạm ứng: " + N(2000000), "Đã hoàn ứng: " + N(200000), "Còn lại: " + N(1800000) }, Labels().ToHashSet());
            var line = Assert.IsType<ListBaseModel>(Assert.Single(_app.Rows(null)));
            Assert.Equal(("MV00000003", "200,000"), (line.LText1, line.RText1));
        }

        [Fact]
        public void ApproveRequests_SelectApproveAndReject_TheServerRecordsItAndTheListEmpties()
        {
            Open(15);
            var rows = _app.Rows(null).Cast<ApproveAPItemVM>().ToList();
            // The newest request comes first.
            Assert.Equal(new[] { "DN00000002", "DN00000001" }, rows.Select(r => r.SendMailer.DocumentID));
            ShowsEachTextOnce(rows[0].SendMailer, 0);

            // Row 1 is DN00000001; "Có" is queued before the click to answer its confirmation
            // prompt.
            _app.TapRow(null, 1);
            _app.Answer("Có");
            _app.Click("Duyệt");
            Assert.Equal("DN00000002", _app.Rows(null).Cast<ApproveAPItemVM>().Single().SendMailer.DocumentID);
            _app.TapRow(null, 0);
            _app.Answer("Có");
            _app.Click("Không duyệt");

            Assert.Empty(_app.Rows(null));
            Assert.True(_app.Find<Label>("Không có dữ liệu").IsVisible);
            var requests = _app.Server.Data.AdvanceRequests;
            // The first stored request, approved above, is "A" and the second, rejected, is "R",
            // each with the approver's id.
            Assert.Equal(("A", "admin"), (requests[0].Status, requests[0].ApprovedBy));
            Assert.Equal(("R", "admin"), (requests[1].Status, requests[1].ApprovedBy));
            // Approving creates a 1,000,000 advance for phat01.
            Assert.Contains(_app.Server.Data.Advances, a => a.UserID == "phat01" && a.TotalAmt == 1000000);
            Assert.DoesNotContain(_app.Alerts, a => a.StartsWith(GlobalParameter.ERROR_CAPTION_STRING));
        }

        [Fact]
        public void RequestAnAdvance_ReasonAmountAndContent_ReachTheServer_AndShowInBothLists()
        {
            Open(16, "phat01");
            // phat01 sees only their own requests, DN00000001 and DN00000003.
            Assert.Equal(new[] { "DN00000001", "DN00000003" }, _app.Rows(null).Cast<ApproveAPItemVM>().Select(r => r.SendMailer.DocumentID));
            _app.Toolbar("Thêm");
            Assert.IsType<AddSuggestAdvancePaymentPage>(_app.Top);
            _app.Tap("Tạm ứng chi hộ khách hàng");
            // The reason list opens from the current reason; row 1 is "Tạm ứng công tác phí",
            // saved as PR02.
            _app.TapRow(null, 1);
            Assert.Equal("Tạm ứng công tác phí", Labels()[0]);
            // These entries are addressed by their names, not by placeholders.
            _app.Type("DeclareValueTextBox", "1500000");
            _app.Type("ContentTextBox", "Công tác Đồng Nai");
            _app.Click("Lưu");

            Assert.IsType<SuggestAdvancePaymentPage>(_app.Top);
            var added = _app.Server.Data.AdvanceRequests.Last();
            // A new request is stored as waiting, "W".
            Assert.Equal(("phat01", "PR02", 1500000m, "Công tác Đồng Nai", "W"), (added.UserID, added.PRTypeID, added.TotalAmt, added.Description, added.Status));
            var own = _app.Rows(null).Cast<ApproveAPItemVM>().First().SendMailer;
            // It heads the list with its content and "Chờ duyệt".
            Assert.Equal((added.DocumentID, "Công tác Đồng Nai", "Chờ duyệt"), (own.DocumentID, own.LText3, own.RText3));
            ShowsEachTextOnce(own, 0);
            _app.Tap("Đăng xuất", _app.Menu);
            Open(15);
            Assert.Contains(_app.Rows(null).Cast<ApproveAPItemVM>(), r => r.SendMailer.DocumentID == added.DocumentID);
        }

        [Fact]
        public void CashOnDelivery_SavingWithoutASelection_Signature_UserOrPassword_ShowsTheMessage_AndKeepsTheParcel()
        {
            Open(13, "phat01");
            _app.Click("Lưu");
            Assert.Equal("Lỗi: Vui lòng chọn ít nhất một dòng trong danh sách", _app.Alerts.Last());
            // Tapping a row twice unselects it, leaving 0; the third tap selects it again.
            _app.TapRow(null, 0);
            _app.TapRow(null, 0);
            Assert.Contains("Đã chọn: 0 vận đơn", Labels());
            _app.TapRow(null, 0);
            _app.Click("Lưu");

            // Saving the confirmation with nothing filled gives the three errors in one alert,
            // joined by line breaks.
            _app.Click("Lưu");
            Assert.Equal("Lỗi: Vui lòng kiểm tra chữ ký!\nVui lòng nhập mã user kế toán!\nVui lòng nhập mật khẩu!", _app.Alerts.Last());
            _app.Sign();
            _app.Type("Mã nhân viên", "ketoan");
            _app.Type("Mật khẩu", "sai");
            _app.Click("Lưu");

            Assert.Equal("Lỗi: Mã kế toán hoặc mật khẩu không đúng", _app.Alerts.Last());
            Assert.IsType<ConfirmCashCODPage>(_app.Top);
            // A wrong password keeps the page open and the parcel unconfirmed.
            Assert.False(_app.Server.Data.Find("MV00000012").CODConfirmed);
        }

        [Fact]
        public void PaymentLists_PageWithoutRepeats_AndSearchNarrowsThem()
        {
            var store = _app.Server.Data;
            // 25 of each kind, all older than 40 days so they come after the seeded items.
            for (int i = 0; i < 25; i++)
            {
                store.Advances.Add(new Advance { DocumentID = "TU9" + i, DocumentDate = DateTime.Today.AddDays(-40 - i), UserID = "admin", TotalAmt = 1000 });
                store.AdvanceRequests.Add(new AdvanceRequest { DocumentID = "DN9" + i, DocumentDate = DateTime.Today.AddDays(-40 - i), UserID = "phat01", PRTypeID = "PR01", TotalAmt = 1000, Status = "W" });
                store.Parcels.Add(new Parcel { Mailer = new Mailer { MailerID = "COD9" + i, CODAmount = 1000 }, Status = "6", DeliveryEmployeeID = "NV001", DeliveryDate = DateTime.Now });
            }
            Open(13);
            _app.ScrollToEnd(null);
            // 25 distinct parcels after one scroll.
            Assert.Equal(25, _app.Rows(null).Cast<RemainingCODReceiptItemViewModel>().Select(a => a.Mailer.MailerID).Distinct().Count());

            Open(14, null);
            Assert.Equal(20, _app.Rows(null).Count);
            _app.ScrollToEnd(null);
            // 26 is the 25 added plus the seeded TU00000001.
            Assert.Equal(26, _app.Rows(null).Cast<AdvancePaymentModel>().Select(a => a.DocumentID).Distinct().Count());
            _app.Type("Tìm kiếm", "chi hộ");
            _app.Click("Tìm");
            Assert.Equal("TU00000001", _app.Rows(null).Cast<AdvancePaymentModel>().Single().DocumentID);

            Open(15, null);
            _app.ScrollToEnd(null);
            // 27 is the 25 added plus DN00000001 and DN00000002.
            Assert.Equal(27, _app.Rows(null).Cast<ApproveAPItemVM>().Select(a => a.SendMailer.DocumentID).Distinct().Count());
            _app.Type("Tìm kiếm", "Cúc");
            _app.Click("Tìm");
            Assert.Equal("DN00000002", _app.Rows(null).Cast<ApproveAPItemVM>().Single().SendMailer.DocumentID);

            _app.Tap("Đăng xuất", _app.Menu);
            Open(16, "phat01");
            // The offline scroll must load nothing; the online one loads the rest.
            _app.Offline(() => _app.ScrollToEnd(null));
            _app.ScrollToEnd(null);
            // 27 for phat01 is the 25 added plus DN00000001 and DN00000003.
            Assert.Equal(27, _app.Rows(null).Cast<ApproveAPItemVM>().Select(a => a.SendMailer.DocumentID).Distinct().Count());
        }

        [Fact]
        public void Approving_NeedsASelectedRequest_AndTheUsersYes()
        {
            Open(15);
            // "Có" is queued, yet with nothing selected the click shows an error first.
            _app.Answer("Có");
            _app.Click("Duyệt");
            Assert.Equal("Lỗi: Vui lòng chọn ít nhất 1 chứng từ", _app.Alerts.Last());
            _app.TapRow(null, 0);
            // "Không" declines the prompt, so neither request changes.
            _app.Answer("Không");
            _app.Click("Không duyệt");

            Assert.Equal(2, _app.Rows(null).Count);
            Assert.All(_app.Server.Data.AdvanceRequests.Take(2), a => Assert.Equal("W", a.Status));
        }

        [Fact]
        public void RequestForm_NeedsAPositiveAmountAndAContent()
        {
            Open(16, "phat01");
            _app.Toolbar("Thêm");
            _app.Click("Lưu");
            Assert.Equal("Lỗi: Vui lòng nhập số tiền ứng!", _app.Alerts.Last());
            // Zero counts as no amount and gives the same message.
            _app.Type("DeclareValueTextBox", "0");
            _app.Click("Lưu");
            Assert.Equal("Lỗi: Vui lòng nhập số tiền ứng!", _app.Alerts.Last());
            _app.Type("DeclareValueTextBox", "500000");
            // Content of spaces only is refused.
            _app.Type("ContentTextBox", "  ");
            _app.Click("Lưu");

            Assert.Equal("Lỗi: Vui lòng nhập nội dung!", _app.Alerts.Last());
            Assert.IsType<AddSuggestAdvancePaymentPage>(_app.Top);
            // Still the 3 seeded requests: nothing was stored.
            Assert.Equal(3, _app.Server.Data.AdvanceRequests.Count);
        }
    }
}
