/*
 * Exercises the server that ServerFixture starts, through the project's own client, one fresh
 * fixture per test. The tests cover sign-in, password change, filtered and paged lists, parcels
 * moving between offices and employees, COD hand-in, advance-payment approval, notifications,
 * pricing and workbook import. CenterController keeps the signed-in user in a static. Every call
 * made through _controller therefore acts as whoever ServerFixture.LoginAsync signed in last, and
 * a test switches users by signing in again. Results are checked both in the client's responses
 * and directly in the fixture's Store.
 */
using API.Models;
using ClosedXML.Excel;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xunit;

namespace MiveRel.Tests
{
    /// <summary>
    /// The rules of the server stand-in, through the project's own client (CenterController), each
    /// test against a fresh copy of the seed data. The seed's dates are moved to today.
    /// </summary>
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test starts its own
        /// server on its own seed copy, and Dispose stops it.
        /// </summary>
        private readonly ServerFixture _server = new ServerFixture();
        /// <summary>
        /// Holds no user of its own: the static CenterController.UserLogin, set by the fixture's
        /// sign-in, decides who each call runs as.
        /// </summary>
        private readonly CenterController _controller = new CenterController();
        /// <summary>
        /// The seed's dates sit on today, so every date range below is counted back from this
        /// value.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        public void Dispose()
        {
            _server.Dispose();
        }

        #region Sign-in and account
        [Fact]
        public async Task Login_RightCredentials_GiveTheUserAndRights_WrongOnesTheServerMessage()
        {
            // Signs in through the fixture, so phat01 is kept for later calls; the two failing
            // attempts below call the controller directly and leave the kept user alone.
            var user = await _server.LoginAsync("phat01");
            var wrongPassword = await _controller.LoginAsync(new LoginModel { Username = "phat01", Password = "x", PostOfficeID = "BC001" });
            // phat01 belongs to BC001, so even the right password at BC101 must fail, with a
            // message naming the office asked for.
            var wrongOffice = await _controller.LoginAsync(new LoginModel { Username = "phat01", Password = ServerFixture.Password, PostOfficeID = "BC101" });

            Assert.Equal("Bưu cục Quận 1", user.CURRENT_POST_OFFICE_NAME);
            Assert.Equal("NV002", user.CURRENT_EMPLOYEE_ID);
            // phat01 holds PBPM but not QIPM, so the rights list is checked per user.
            Assert.Contains(user.UserRightList, r => r.FunctionKey == "PBPM");
            Assert.DoesNotContain(user.UserRightList, r => r.FunctionKey == "QIPM");
            Assert.True(wrongPassword.IsError);
            Assert.Null(wrongPassword.Data);
            // A wrong password returns no data and exactly the client's own LOGIN_ERROR_STRING.
            Assert.Equal(GlobalParameter.LOGIN_ERROR_STRING, wrongPassword.Message);
            Assert.True(wrongOffice.IsError);
            Assert.Contains("BC101", wrongOffice.Message);
        }

        [Fact]
        public async Task ChangePass_ChecksTheOldOne_AndThatTheNewOnesMatch()
        {
            await _server.LoginAsync("phat01");

            // Both failing calls come before the real change, so each is tried while the seed
            // password is still the current one.
            var wrongOld = await _controller.ChangePassAsync("sai", "a&b c", "a&b c");
            var mismatch = await _controller.ChangePassAsync(ServerFixture.Password, "a&b c", "a&b");
            // The new password holds '&' and a space, so it has to reach the server unchanged for
            // the final sign-in with it to succeed.
            var changed = await _controller.ChangePassAsync(ServerFixture.Password, "a&b c", "a&b c");
            // After the change, signing in with the old password must fail.
            var oldLogin = await _controller.LoginAsync(new LoginModel { Username = "phat01", Password = ServerFixture.Password, PostOfficeID = "BC001" });

            Assert.True(wrongOld.IsError);
            Assert.True(mismatch.IsError);
            Assert.False(changed.IsError, changed.Message);
            Assert.True(oldLogin.IsError);
            // Signs in through the fixture, so phat01 is again the kept user afterwards.
            Assert.Equal("phat01", (await _server.LoginAsync("phat01", password: "a&b c")).UserId);
        }
        #endregion

        #region Lists
        [Fact]
        public async Task QuickInputList_IsNarrowedByDate_Customer_Search_AndPaged()
        {
            await _server.LoginAsync();

            // Seven days back to today, first page of twenty: both seeded quick inputs of the
            // week, MV00000001 before MV00000002.
            var week = await _controller.GetAllQuickInputViewAsync(Today.AddDays(-7), Today, "", "", 0, 20);
            // Today alone narrows the list to MV00000001.
            var today = await _controller.GetAllQuickInputViewAsync(Today, Today, "", "", 0, 20);
            var customer = await _controller.GetAllQuickInputViewAsync(Today.AddDays(-7), Today, "KH002", "", 0, 20);
            // The search text matches only MV00000001's content.
            var search = await _controller.GetAllQuickInputViewAsync(Today.AddDays(-7), Today, "", "sơ mi", 0, 20);
            // With one row per page and 1 as the page argument, the result is the second parcel of
            // the week's list, MV00000002.
            var secondPage = await _controller.GetAllQuickInputViewAsync(Today.AddDays(-7), Today, "", "", 1, 1);

            Assert.Equal(new[] { "MV00000001", "MV00000002" }, week.Data.Select(m => m.MailerID));
            Assert.Equal("MV00000001", Assert.Single(today.Data).MailerID);
            Assert.Equal("MV00000002", Assert.Single(customer.Data).MailerID);
            Assert.Equal("MV00000001", Assert.Single(search.Data).MailerID);
            Assert.Equal("MV00000002", Assert.Single(secondPage.Data).MailerID);
        }
        #endregion

        #region Parcels changing state
        [Fact]
        public async Task SentBag_LeavesTheSendList_AndIsReceivedIntoAnEmployeesBookAtTheOtherOffice()
        {
            // Admin at BC001 sends; the list to send is read before and after so the parcel can be
            // seen leaving it.
            await _server.LoginAsync();
            var toSend = (await _controller.GetAllSendMailerPreviewAsync(Today.AddDays(-7), Today, null, "", 0, 20)).Data;

            // Only MV00000004 is sent, with BC101 as the destination office.
            var sent = await _controller.SendMailerToProvinceAsync(toSend.Where(m => m.MailerID == "MV00000004").ToList(), "BC101");
            var afterSend = (await _controller.GetAllSendMailerPreviewAsync(Today.AddDays(-7), Today, null, "", 0, 20)).Data;
            // Switches the kept user to hn01 at BC101, the office the bag went to, so the receive
            // list is that office's.
            await _server.LoginAsync("hn01", "BC101");
            var incoming = (await _controller.GetAllReceiveMailerPreviewAsync(Today.AddDays(-7), Today, null, "", 0, 20)).Data;
            // Receiving assigns the parcel to employee NV102 in the same call.
            var received = await _controller.ReceiveMailerAndDeliveryToProvinceAsync(incoming.Where(m => m.MailerID == "MV00000004").ToList(), "NV102");
            var afterReceive = (await _controller.GetAllReceiveMailerPreviewAsync(Today.AddDays(-7), Today, null, "", 0, 20)).Data;

            Assert.False(sent.IsError, sent.Message);
            Assert.DoesNotContain(afterSend, m => m.MailerID == "MV00000004");
            Assert.Contains(incoming, m => m.MailerID == "MV00000004");
            Assert.False(received.IsError, received.Message);
            Assert.DoesNotContain(afterReceive, m => m.MailerID == "MV00000004");
            // Reads the parcel directly from the Store to check that status "5", the employee and
            // the move to BC101 were all stored together.
            var parcel = _server.Data.Find("MV00000004");
            Assert.Equal(("5", "NV102", "BC101"), (parcel.Status, parcel.DeliveryEmployeeID, parcel.Mailer.CurrentPostOfficeID));
        }

        [Fact]
        public async Task Delivery_AcceptedThenCompleted_ShowsInTheNextListsAndInTheCODToHandIn()
        {
            await _server.LoginAsync("phat01");
            // Thirty days back, so the seeded MV00000010 is in the remaining list, not yet
            // accepted, before anything is done to it.
            var before = (await _controller.GetRemainingDeliveryAsync(Today.AddDays(-30), Today, "", "", 0, 20)).Data;

            var accepted = await _controller.AcceptMailerAsync("MV00000010");
            // A second accept of the same parcel must fail.
            var acceptedTwice = await _controller.AcceptMailerAsync("MV00000010");
            // A completion with no DeliveryTo is refused with the client's
            // REQUIRE_DELEVERY_TO_STRING, before the real completion below.
            var noReceiver = await _controller.PostCompletedDeliveryAsync(new DeliveryModel { MailerID = "MV00000010", Status = "6" });
            var completed = await _controller.PostCompletedDeliveryAsync(new DeliveryModel { MailerID = "MV00000010", DocumentID = "PB00000008", Status = "6", DeliveryTo = "Lý Hoàng Nam" });
            var after = (await _controller.GetRemainingDeliveryAsync(Today.AddDays(-30), Today, "", "", 0, 20)).Data;
            var cod = (await _controller.GetAllMailerCODPreviewAsync(Today.AddDays(-7), Today, "", 0, 20)).Data;
            // Counted over thirty days: 850000 less MV00000010's 350000 leaves 500000 for the one
            // other receipt counted, giving (2, 850000).
            var count = (await _controller.GetRemainingCODReceiptCountAsync(Today.AddDays(-30), Today)).Data;

            Assert.False(before.Single(d => d.MailerID == "MV00000010").IsAccepted);
            Assert.False(accepted.IsError, accepted.Message);
            Assert.True(acceptedTwice.IsError);
            Assert.Equal(GlobalParameter.REQUIRE_DELEVERY_TO_STRING, noReceiver.Message);
            Assert.False(completed.IsError, completed.Message);
            Assert.DoesNotContain(after, d => d.MailerID == "MV00000010");
            Assert.Equal(350000m, cod.Single(c => c.MailerID == "MV00000010").TotalReceipt);
            Assert.Equal((2, 850000m), (count.Count, count.CODAmount));
        }

        [Fact]
        public async Task ConfirmCOD_NeedsTheAccountantsPassword_ThenEmptiesTheListToHandIn()
        {
            await _server.LoginAsync("phat01");
            // For phat01 this list holds MV00000012 alone, and the same list is sent as the
            // receipt's parcels in every attempt.
            var toHandIn = (await _controller.GetAllMailerCODPreviewAsync(Today.AddDays(-7), Today, "", 0, 20)).Data;
            // The password is wrong at first; the same object is reused further down with the
            // right one.
            var receipt = new CashReceiptCODModel { UserID = "ketoan", Password = "x", SignPicture = "sign.jpg", ListMailer = toHandIn };

            var wrong = await _controller.PostConfirmCODAsync(receipt);
            // admin gives the right password but is not the accountant, so this must be refused
            // too.
            var notAccountant = await _controller.PostConfirmCODAsync(new CashReceiptCODModel { UserID = "admin", Password = ServerFixture.Password, SignPicture = "sign.jpg", ListMailer = toHandIn });
            receipt.Password = ServerFixture.Password;
            var confirmed = await _controller.PostConfirmCODAsync(receipt);

            Assert.Equal("MV00000012", Assert.Single(toHandIn).MailerID);
            Assert.True(wrong.IsError);
            Assert.True(notAccountant.IsError);
            Assert.False(confirmed.IsError, confirmed.Message);
            // After the confirmation, both the list to hand in and the thirty-day receipt count
            // are empty.
            Assert.Empty((await _controller.GetAllMailerCODPreviewAsync(Today.AddDays(-7), Today, "", 0, 20)).Data);
            Assert.Equal(0, (await _controller.GetRemainingCODReceiptCountAsync(Today.AddDays(-30), Today)).Data.Count);
        }

        [Fact]
        public async Task ApprovedRequest_LeavesThePendingList_AndBecomesTheEmployeesAdvancePayment()
        {
            // phat01 signs in first only to show that approving is refused without the right;
            // admin makes the real approval below.
            await _server.LoginAsync("phat01");
            var notAllowed = await _controller.ApproveSGAdvancePaymentAsync("DN00000001", "YES");
            await _server.LoginAsync();

            // Both requests are pending beforehand, with DN00000002 listed ahead of DN00000001.
            var pending = (await _controller.GetAllSGAdvancePaymentPreviewAsync("", 0, 20)).Data;
            var approved = await _controller.ApproveSGAdvancePaymentAsync("DN00000001", "YES");
            // A request already decided cannot be decided again, here with "NO".
            var again = await _controller.ApproveSGAdvancePaymentAsync("DN00000001", "NO");
            var pendingAfter = (await _controller.GetAllSGAdvancePaymentPreviewAsync("", 0, 20)).Data;
            // Back as phat01, whose advance list should now hold the approved 1000000 with its
            // text.
            await _server.LoginAsync("phat01");
            var advances = (await _controller.GetAllAdvancePaymentPreviewAsync("", 0, 20)).Data;

            Assert.True(notAllowed.IsError);
            Assert.Equal(new[] { "DN00000002", "DN00000001" }, pending.Select(a => a.DocumentID));
            Assert.False(approved.IsError, approved.Message);
            Assert.True(again.IsError);
            Assert.Equal("DN00000002", Assert.Single(pendingAfter).DocumentID);
            Assert.Contains(advances, a => a.TotalAmt == 1000000m && a.LText2 == "Công tác Bình Dương");
        }

        [Fact]
        public async Task Notifications_CountUnreadNewerThanAnId_AndOpeningOneReadsIt()
        {
            await _server.LoginAsync("phat01");

            // Before anything is opened, phat01 has two unread notifications (IDs 4 and 2, per the
            // list below), and only ID 4 is newer than 2, giving (2, 1).
            var unread = (await _controller.GetNewNotificationMenuCountAsync()).Data;
            var newerThan2 = (await _controller.GetNewNotificationCountAsync(2)).Data;
            // Opening TB000002 with true marks it read, which drops the unread count to 1.
            var opened = await _controller.LoadNotificationDetailAsync("TB000002", true);
            var unreadAfter = (await _controller.GetNewNotificationMenuCountAsync()).Data;
            var list = (await _controller.GetAllReceiveNotificationAsync(0, 20)).Data;

            Assert.Equal((2, 1), (unread, newerThan2));
            Assert.Equal("Bưu phẩm MV00000005 cần phát gấp", opened.Data.Subject);
            Assert.Equal(1, unreadAfter);
            // The list runs from the highest ID down, and only ID 4 is still unread.
            Assert.Equal(new[] { 4, 2, 1 }, list.Select(n => n.ID));
            Assert.Equal(new[] { false, true, true }, list.Select(n => n.IsRead));
        }
        #endregion

        #region Price
        [Fact]
        public async Task Price_ComesFromTheTableByServiceWeightAndDestination_PlusServicesFuelAndVAT()
        {
            await _server.LoginAsync();
            // A weight of 800 sent to province 01, with one extra service, BB.
            var toHanoi = new QuickInputModel { ServiceTypeID = "CPN", MailerTypeID = "HH", CustomerID = "KH001", ReceiveProvinceID = "01", RealWeight = 800 };
            toHanoi.MailerService.Add(new MailerServiceModel { ServiceID = "BB" });
            // A real weight of 300 but dimensions of 40 × 30 × 20, sent within province 79.
            var bulkyInCity = new QuickInputModel { ServiceTypeID = "CPN", CustomerID = "KH001", ReceiveProvinceID = "79", RealWeight = 300, Long = 40, Large = 30, Height = 20 };

            var far = (await _controller.CaculatePriceAsync(toHanoi)).Data;
            var bulky = (await _controller.CaculatePriceAsync(bulkyInCity)).Data;
            // An unknown service type gives an error instead of a price.
            var unknown = await _controller.CaculatePriceAsync(new QuickInputModel { ServiceTypeID = "XX", ReceiveProvinceID = "01", RealWeight = 800 });

            // The expected figures add up: 42000 + 5000 + 4200 = 51200, and 5120 of VAT (a tenth
            // of 51200) gives the 56320 amount; 4200 is a tenth of the 42000 price.
            Assert.Equal((42000m, 5000m, 4200m, 5120m, 56320m), (far.Price, far.PriceService, far.FuelFeeAmount, far.VATAmount, far.Amount));
            Assert.Equal(5000m, Assert.Single(far.MailerService).SellingPrice);
            // 40 × 30 × 20 = 24000, six times the expected 4000, which replaces the real 300 as
            // the weight priced.
            Assert.Equal((4000m, 36000m), (bulky.Weight, bulky.Price));
            Assert.True(unknown.IsError);
        }
        #endregion

        #region Upload and import
        [Fact]
        public async Task ImportedWorkbook_StoresItsGoodRows_AndReportsTheBadOnes()
        {
            await _server.LoginAsync();
            // The header row holds these names, and each row below gives its values in the same
            // order.
            var columns = new[] { "MailerID", "CustomerID", "ReceiverName", "ReceiverPhone", "DetailAddress", "ReceiveProvinceID", "ReceiveDistrictID", "ServiceTypeID", "Weight", "MailerDescription", "CODAmount" };
            // The first row is new; the second reuses the seeded MailerID MV00000001, so it is the
            // bad row the import must report.
            var rows = new[]
            {
                new object[] { "IMP001", "KH002", "Đỗ Văn Long", "0912000111", "3 Lê Lợi", "79", "760", "COD", 500, "Giày", 300000 },
                new object[] { "MV00000001", "KH001", "Lê Hoa", "0912000222", "5 Hàng Bạc", "01", "002", "CPN", 800, "Sách", 0 }
            };
            byte[] workbook;
            using (var book = new XLWorkbook())
            using (var stream = new MemoryStream())
            {
                var sheet = book.AddWorksheet("Import");
                // Column by column, row 1 gets the header and rows 2 onward get the values, using
                // Excel's 1-based indices.
                for (int c = 0; c < columns.Length; c++)
                {
                    sheet.Cell(1, c + 1).Value = columns[c];
                    for (int r = 0; r < rows.Length; r++)
                    {
                        // FromObject keeps numbers as numbers and text as text in each cell.
                        sheet.Cell(r + 2, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
                    }
                }
                // The workbook is written to memory and kept as bytes, the form
                // PostImportFileAsync takes.
                book.SaveAs(stream);
                workbook = stream.ToArray();
            }

            // The upload returns data that GetProcessImportAsync uses to run the import and return
            // one result per row.
            var upload = await _controller.PostImportFileAsync(workbook);
            var preview = await _controller.GetProcessImportAsync(upload.Data);
            // Three bytes that are not a workbook still upload, but processing them must fail.
            var notAWorkbook = await _controller.GetProcessImportAsync((await _controller.PostImportFileAsync(new byte[] { 1, 2, 3 })).Data);
            var entered = (await _controller.GetAllQuickInputViewAsync(Today, Today, "", "IMP001", 0, 20)).Data;

            Assert.False(upload.IsError, upload.Message);
            Assert.Equal(2, preview.Data.Count);
            // The second row's result carries the message saying that its MailerID already exists.
            Assert.Equal("Số vận đơn MV00000001 đã tồn tại", preview.Data[1].RText2);
            Assert.True(notAWorkbook.IsError);
            var stored = _server.Data.Find("IMP001");
            // The good row is stored with status "0" and its COD amount as a decimal.
            Assert.Equal(("0", 300000m), (stored.Status, stored.Mailer.CODAmount));
            Assert.Equal("IMP001", Assert.Single(entered).MailerID);
        }
        #endregion
    }
}
