/*
 * Runs the Android app through AppDriver to check starting through MainActivity, signing in and
 * out, the device registration mail and leaving the app. Each test gets a new AppDriver, disposed
 * after it. The menu and its badge are read from RootPage's static MenuViewModel.
 */
using Android.App;
using Android.Content;
using MiveRel.Droid;
using MiveRel.Pages;
using MiveRel.Portable.Commons;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace MiveRel.Tests
{
    /// <summary>
    /// Jobs 1, 3 and 25: the start through MainActivity, signing in and out, the registration mail
    /// and leaving.
    /// </summary>
    public class StartLoginTests : IDisposable
    {
        private readonly AppDriver _app = new AppDriver();

        public void Dispose()
        {
            _app.Dispose();
        }

        [Fact]
        public async Task RightLogin_ShowsTheUsersMenu_OpensItsFirstPage_RegistersThePushId_AndPollsTheBadge()
        {
            _app.Login("phat01");

            var menu = RootPage.MenuViewModel.Menu;
            Assert.IsType<HomePage>(_app.Top);
            Assert.Equal(new[] { "MAIN", "DNTUM", "XTTTU", "PBPM", "PBPDHM", "NOTIM", "CRCOD", "TTNVM" }, menu.Menus.Select(m => m.FunctionKey));
            Assert.Equal("phat01", menu.DisplayName);
            Assert.Equal("Bưu cục Quận 1", menu.PostOfficeName);
            // After sign-in, the push id is set, saved in the "AppData" preferences under
            // "DeviceId", and registered on the server for this device.
            Assert.StartsWith("APA91b", GlobalParameter.PUSH_ID);
            Assert.Equal(GlobalParameter.PUSH_ID, _app.Activity.GetSharedPreferences("AppData", FileCreationMode.Private).GetString("DeviceId", ""));
            Assert.Equal(GlobalParameter.PUSH_ID, _app.Server.Data.PushDevices[DeviceSettings.DeviceId]);
            // Asks the server directly for the unread count, then waits until the NOTIM badge in
            // the menu shows the same number, since the badge fills in later.
            int count = (await new CenterController().GetNewNotificationMenuCountAsync()).Data;
            Assert.True(count > 0);
            _app.WaitFor(() => menu.Menus.Single(m => m.FunctionKey == "NOTIM").Count == count.ToString());
        }

        [Fact]
        public void LoginNeedsEveryField_AndAWrongPasswordShowsTheServersMessage()
        {
            // The password is left empty, so the sign-in button stays disabled.
            _app.Type("Bưu cục", "BC001");
            _app.Type("Tên đăng nhập", "phat01");
            Assert.False(_app.Find<Button>("Đăng nhập").IsEnabled);

            _app.Login("phat01", password: "sai");

            Assert.Equal(GlobalParameter.ERROR_CAPTION_STRING + ": " + GlobalParameter.LOGIN_ERROR_STRING, _app.Alerts.Last());
            Assert.IsType<LoginPage>(_app.Top);
        }

        [Fact]
        public void LoggingOut_BringsTheLoginPageBack_AndTheNextStartAsksAgain_RememberingOfficeAndUser()
        {
            _app.Login("phat01");
            _app.Tap("Đăng xuất", _app.Menu);
            Assert.IsType<LoginPage>(_app.Top);
            Assert.Null(CenterController.UserLogin.UserId);

            // The answer "Có" is given before Back, so the exit question that Back raises is
            // answered yes and the app closes.
            _app.Answer("Có");
            _app.Back();
            Assert.Null(AndroidSystem.Top);
            // Starting again must show the login page with the office and user name kept, the user
            // now in upper case.
            AndroidSystem.Start<MainActivity>();
            _app.Idle();

            Assert.IsType<LoginPage>(_app.Top);
            Assert.Equal("BC001", _app.Find<Entry>("Bưu cục").Text);
            Assert.Equal("PHAT01", _app.Find<Entry>("Tên đăng nhập").Text);
        }

        [Fact]
        public void RegisteringThePhone_MailsTheDeviceInfo()
        {
            _app.Tap("Đăng ký thiết bị");

            // Exactly one mail file is expected in the outbox.
            string mail = File.ReadAllText(Directory.GetFiles(DeviceSettings.Outbox).Single());
            Assert.Contains("Register your phone", mail);
            Assert.Contains(DeviceSettings.DeviceId, mail);
        }

        [Fact]
        public void BackOnTheLoginOrRootPage_AsksBeforeClosing()
        {
            // No answer is given here, so the exit question goes unanswered and the login page
            // remains.
            _app.Back();
            Assert.Equal("Thông báo: Bạn có muốn thoát khỏi ứng dụng?", _app.Alerts.Last());
            Assert.IsType<LoginPage>(_app.Top);

            _app.Login();
            _app.Answer("Có");
            _app.Back();

            // Two alerts in all: the unanswered one above and the one answered "Có".
            Assert.Equal(2, _app.Alerts.Count);
            Assert.Null(AndroidSystem.Top);
        }

        [Fact]
        public void EveryMenuItem_OpensItsOwnPage()
        {
            _app.Login();

            var menus = RootPage.MenuViewModel.Menu.Menus.ToList();
            var opened = new List<Type>();
            foreach (var item in menus)
            {
                // Each item is opened through _app.Run, and its page type is read from the detail
                // NavigationPage.
                _app.Run(() => _app.Root.NavigateTo(item));
                opened.Add(((NavigationPage)_app.Root.Detail).RootPage.GetType());
            }

            // Menu IDs must be exactly 0 to 19, and each must open a different page, none of them
            // DefaultPage.
            Assert.Equal(Enumerable.Range(0, 20), menus.Select(m => m.Id).OrderBy(id => id));
            Assert.Equal(20, opened.Distinct().Count());
            Assert.DoesNotContain(typeof(DefaultPage), opened);
        }
    }
}
