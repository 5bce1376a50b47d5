/*
 * Tests notifications end to end: one user creates a notification, the stub server stores it,
 * another user signs in, opens it, downloads its picture and comments. The received list's paging
 * and refresh are checked, and so is the banner, with exactly one sound, when a new notification
 * arrives while the list is open. SendToPhat01 writes straight into the server's store to stand
 * for another sender. The last test delivers a push message through GcmClient and follows its tap
 * into a new MainActivity, then expires the login on the server.
 */
using Android.App;
using Android.Content;
using API.Models;
using Gcm.Client;
using MiveRel.Droid;
using MiveRel.Pages;
using MiveRel.ViewModels;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace MiveRel.Tests
{
    /// <summary>
    /// Jobs 17 and 2: notifications (lists, banner, detail with comments, creating one) and opening
    /// the app from a push message.
    /// </summary>
    public class NotificationTests : IDisposable
    {
        private readonly AppDriver _app = new AppDriver();

        public void Dispose()
        {
            _app.Dispose();
        }

        #region Helpers

        /// <summary>
        /// Only valid after menu 12 is opened: the cast throws unless the detail is a
        /// NavigationPage rooted in a NotificationPage.
        /// </summary>
        private NotificationPage Notifications => (NotificationPage)((NavigationPage)_app.Root.Detail).RootPage;

        /// <summary>
        /// The user taps the tab: 0 received, 1 sent.
        /// </summary>
        private void Tab(int index)
        {
            var page = Notifications;
            _app.Run(() => page.CurrentPage = page.Children[index]);
        }

        private List<string> Rows()
        {
            // Document ids of the shown rows, top first.
            return _app.Rows(null).Cast<NotificationItemViewModel>().Select(n => n.DocumentID).ToList();
        }

        /// <summary>
        /// Someone else sends phat01 a notification: it lands on the server.
        /// </summary>
        private void SendToPhat01(int id)
        {
            // Writes under a lock on the store; the DocumentID is "TB" plus the id, e.g. TB200,
            // which the last assert of the banner test looks for.
            lock (_app.Server.Data)
            {
                _app.Server.Data.Notifications.Add(new NotificationModel { ID = id, DocumentID = "TB" + id, CreatedBy = "admin", CreatedOn = DateTime.Now, Send2BU = "BC001", Send2User = "phat01", Subject = "Tin " + id, Message = "Nội dung " + id });
            }
        }

        #endregion

        [Fact]
        public async Task CreateWithPhoto_ShowsInTheSentList_AndTheReceiverOpensItsTextPictureAndComments()
        {
            _app.Login("admin");
            _app.OpenMenu(12);
            Tab(1);
            _app.Toolbar("Tạo mới");
            _app.Pick("Chọn bưu cục", "Bưu cục Quận 1");
            _app.Pick("Chọn nhân viên", "NV002");
            _app.Type("Chủ đề", "Họp giao ban");
            _app.Type("Nội dung", "8h sáng mai họp giao ban");
            // Setting CameraImage before "Chụp ảnh" makes the camera return this file; its bytes
            // are compared later.
            DeviceSettings.CameraImage = Path.Combine(DeviceSettings.DataFolder, "photo.jpg");
            File.WriteAllBytes(DeviceSettings.CameraImage, new byte[] { 0xFF, 0xD8, 1, 2 });
            _app.Click("Chụp ảnh");
            _app.Click("Gửi");

            Assert.Equal("Thông báo: Thành công", _app.Alerts.Last());
            var sent = _app.Server.Data.Notifications.Last();
            Assert.Equal(("admin", "BC001", "NV002", "Họp giao ban", "8h sáng mai họp giao ban"), (sent.CreatedBy, sent.Send2BU, sent.Send2User, sent.Subject, sent.Message));
            // The server keeps the upload under the name saved in Picture.
            Assert.Equal(File.ReadAllBytes(DeviceSettings.CameraImage), _app.Server.Data.Files[sent.Picture]);
            _app.Toolbar("Làm mới");
            // After a refresh the sent list shows the new notification above the seeded TB000001.
            Assert.Equal(new[] { sent.DocumentID, "TB000001" }, Rows());

            _app.Tap("Đăng xuất", _app.Menu);
            _app.Login("phat01");
            _app.OpenMenu(12);
            Assert.Equal(sent.DocumentID, Rows()[0]);
            _app.TapRow(null, 0);
            _app.Find<Label>("Họp giao ban");
            _app.Find<Label>("8h sáng mai họp giao ban");
            var picture = (UriImageSource)_app.Find<Image>(null).Source;
            // The page loads the picture from a URI; fetching it over HTTP must give back the
            // uploaded bytes.
            Assert.Equal(File.ReadAllBytes(DeviceSettings.CameraImage), await new HttpClient().GetByteArrayAsync(picture.Uri));
            _app.Find<Label>("Chưa có bình luận");

            // An empty comment is refused with an error.
            _app.Click("Gửi");
            Assert.Equal("Lỗi: Vui lòng nhập nội dung!", _app.Alerts.Last());
            _app.Type("Nhập bình luận", "Em đã nhận");
            _app.Click("Gửi");

            Assert.Equal("Em đã nhận", _app.Rows(null).Cast<NotiCommentModel>().Single().Comment);
            // sent is the server's own object, so the comment stored on it is visible here.
            Assert.Equal("phat01", sent.ListComments.Single().UserID);
            _app.Back();
            // Going back lands on the received tab.
            Assert.Equal("Đã nhận", _app.Top.Title);
        }

        [Fact]
        public void CreateNeedsPostOfficeSubjectAndText_AndWithoutAnEmployeeGoesToTheWholeOffice()
        {
            _app.Login("admin");
            _app.OpenMenu(12);
            Tab(1);
            _app.Toolbar("Tạo mới");
            // Three sends, each missing one more field, give three errors in the order post
            // office, subject, content.
            _app.Click("Gửi");
            _app.Pick("Chọn bưu cục", "Bưu cục Quận 1");
            _app.Click("Gửi");
            _app.Type("Chủ đề", "Kiểm kê");
            _app.Click("Gửi");
            Assert.Equal(new[] { "Lỗi: Vui lòng chọn bưu cục!", "Lỗi: Vui lòng nhập chủ đề!", "Lỗi: Vui lòng nhập nội dung!" }, _app.Alerts.TakeLast(3));
            // Still the 4 seeded notifications: nothing was stored.
            Assert.Equal(4, _app.Server.Data.Notifications.Count);

            _app.Type("Nội dung", "Kiểm kê kho cuối tháng");
            // With no CameraImage set, taking a photo adds nothing, so Picture stays null.
            _app.Click("Chụp ảnh");
            _app.Click("Gửi");

            Assert.Equal("Đã gửi", _app.Top.Title);
            var sent = _app.Server.Data.Notifications.Last();
            // No employee picked leaves Send2User empty, and another user of the same office,
            // ketoan, sees it.
            Assert.Equal(("BC001", "", null), (sent.Send2BU, sent.Send2User, sent.Picture));
            _app.Tap("Đăng xuất", _app.Menu);
            _app.Login("ketoan");
            _app.OpenMenu(12);
            Assert.Contains(sent.DocumentID, Rows());
        }

        [Fact]
        public void ReceivedListPagesAndRefreshes_AndAfterLeavingAndComingBackANewOneShowsTheBannerWithOneSound()
        {
            // 25 notifications, TB101 to TB125.
            for (int id = 101; id <= 125; id++)
            {
                SendToPhat01(id);
            }
            _app.Login("phat01");
            _app.OpenMenu(12);
            Assert.Equal(20, Rows().Count);
            _app.Offline(() => _app.ScrollToEnd(null));
            _app.ScrollToEnd(null);
            // 28 is the 25 sent plus the 3 seeded for phat01, shown in the last test.
            Assert.Equal(28, Rows().Count);
            _app.Toolbar("Làm mới");
            // A refresh goes back to a first page of 20.
            Assert.Equal(20, Rows().Count);

            // Leaving for menu 0 and coming back makes a new page, whose view model is read
            // afresh.
            _app.OpenMenu(0);
            _app.OpenMenu(12);
            var received = (ReceiveNotificationViewModel)_app.Top.BindingContext;
            int sounds = AndroidSystem.Sounds.Count;
            SendToPhat01(200);
            _app.WaitFor(() => received.HasNewNotification);
            // Waits long enough that a second sound would have played, so the count proves exactly
            // one.
            Thread.Sleep(5500);

            Assert.Equal(sounds + 1, AndroidSystem.Sounds.Count);
            // Tapping the banner clears the flag and puts TB200 at the top.
            _app.Tap("Có 1 thông báo mới");
            Assert.False(received.HasNewNotification);
            Assert.Equal("TB200", Rows()[0]);
        }

        [Fact]
        public void PushMessage_ItsTapOpensTheMenusOnNotificationPage_WhereAnExpiredLoginBringsTheLoginPage()
        {
            _app.Login("phat01");
            // Taken before the push, to compare with the menus the new activity builds.
            var menus = App.MENUS.Select(m => m.FunctionKey).ToList();
            GcmClient.Deliver(new Intent().PutExtra("message", "Bạn có thông báo mới"));
            _app.WaitFor(() => AndroidSystem.Notifications.Count == 1);
            Assert.Equal("Bạn có thông báo mới", App.NotificationMessage);
            Assert.Equal("Bạn có thông báo mới", AndroidSystem.Notifications.Single().Text);

            // Tapping the Android notification sends its ContentIntent.
            _app.Run(() => AndroidSystem.Notifications.Single().ContentIntent.Send());

            // The tap starts a different MainActivity from the one the driver began with.
            Assert.NotSame(_app.Activity, Assert.IsType<MainActivity>(AndroidSystem.Top));
            Assert.Equal(menus, _app.Menu.Menus.ItemsSource.Cast<MenuItemViewModel>().Select(m => m.FunctionKey));
            Assert.Equal("Đã nhận", _app.Top.Title);
            Assert.Equal(new[] { "TB000004", "TB000002", "TB000001" }, Rows());

            // Clearing the server's current session makes the next refresh fall back to the login
            // page.
            _app.Server.Data.Current = null;
            Tab(1);
            _app.Toolbar("Làm mới");
            Assert.IsType<LoginPage>(_app.Top);
            _app.Login("phat01");
            Assert.IsType<HomePage>(_app.Top);

            // "Có" answers the prompt that Back raises, so the app closes and no activity is left
            // on top.
            _app.Answer("Có");
            _app.Back();
            Assert.Null(AndroidSystem.Top);
        }
    }
}
