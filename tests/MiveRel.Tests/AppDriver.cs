using System.Collections;
using Android.App;
using MiveRel.Droid;
using MiveRel.Pages;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using MiveRel.ViewModels;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace MiveRel.Tests
{
    /// <summary>
    /// The app as a user has it: a fresh server stand-in (Server) with HOST pointed at it, a fresh
    /// data folder (preferences, remembered login, outbox), and MainActivity started through the
    /// Android stand-in as the launcher does. Every action runs on the app's main thread and then
    /// waits until the app is idle. Views are found on the page on top (or the page given) by
    /// x:Name, else by their text (button, label, toolbar item) or an entry's placeholder.
    /// </summary>
    public sealed class AppDriver : IDisposable
    {
        public AppDriver(bool start = true)
        {
            Server = new ServerFixture();
            DeviceSettings.DataFolder = Directory.CreateTempSubdirectory("MiveRel").FullName;
            DeviceSettings.CameraImage = DeviceSettings.ScannedCode = DeviceSettings.Signature = null;
            if (start)
            {
                Start();
            }
        }

        public ServerFixture Server { get; }

        public MainActivity Activity { get; private set; }

        /// <summary>
        /// The innermost page on screen (the login modal, or the menu's current page).
        /// </summary>
        public Page Top => Forms.TopPage;

        public RootPage Root => (RootPage)Xamarin.Forms.Application.Current.MainPage;

        public MenuPage Menu => (MenuPage)Root.Master;

        /// <summary>
        /// Every alert and action sheet shown since the app started, as "title: message".
        /// </summary>
        public IReadOnlyList<string> Alerts => Forms.Alerts.ToList();

        #region Start and stop

        /// <summary>
        /// A new process: nothing in memory from an earlier run, then MainActivity is launched.
        /// </summary>
        public void Start()
        {
            App.MENUS = new List<MenuItemViewModel>();
            App.NotificationMessage = null;
            RootPage.MenuViewModel = new MainViewModel();
            CenterController.UserLogin = new LoginDataContract();
            GlobalParameter.PUSH_ID = string.Empty;
            Server.UseHost();
            Forms.Alerts.Clear();
            Forms.Answers.Clear();
            Activity = AndroidSystem.Start<MainActivity>();
            Idle();
        }

        /// <summary>
        /// The process ends: its activities close and stop listening for the signature message.
        /// </summary>
        public void Stop()
        {
            Run(() =>
            {
                Forget(Activity);
                for (Activity top = AndroidSystem.Top; top != null; top = AndroidSystem.Top)
                {
                    Forget(top);
                    top.Finish();
                }
            });
        }

        private static void Forget(Activity activity)
        {
            if (activity != null)
            {
                MessagingCenter.Unsubscribe<DeliveryDetailPage, NativeNavigationArgs>(activity, "MiveRel.NativeNavigationMessage");
                MessagingCenter.Unsubscribe<ConfirmCashCODPage, NativeNavigationArgs>(activity, "MiveRel.NativeNavigationMessage");
                MessagingCenter.Unsubscribe<DeliveryReturnDetailPage, NativeNavigationArgs>(activity, "MiveRel.NativeNavigationMessage");
            }
        }

        public void Restart()
        {
            Stop();
            Start();
        }

        public void Dispose()
        {
            Stop();
            Server.Dispose();
        }

        #endregion

        #region Waiting

        public void Idle()
        {
            AndroidSystem.WaitIdle();
            Assert.True(AndroidSystem.Crashes.IsEmpty, "The app crashed: " + string.Join("\n", AndroidSystem.Crashes));
        }

        /// <summary>
        /// For what comes later than idle (a timer, a push message): waits until the condition holds.
        /// </summary>
        public void WaitFor(Func<bool> condition, int timeoutMilliseconds = 15000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (!AndroidSystem.Invoke(condition))
            {
                Assert.True(DateTime.UtcNow < end, "The app never got there.");
                Thread.Sleep(50);
            }
            Idle();
        }

        /// <summary>
        /// Runs the action on the main thread, then waits until the app is idle.
        /// </summary>
        public void Run(Action action)
        {
            AndroidSystem.Invoke(action);
            Idle();
        }

        #endregion

        #region Finding views

        /// <summary>
        /// A null key finds the first view of that type without a text (the page's list, say).
        /// </summary>
        public T Find<T>(string key, Page page = null) where T : Element
        {
            page = page ?? Top;
            var found = AndroidSystem.Invoke(() => (key == null ? null : ByName<T>(page, key)) ?? Descendants(page).OfType<T>().FirstOrDefault(e => TextOf(e) == key));
            Assert.True(found != null, typeof(T).Name + " \"" + key + "\" is not on " + page.GetType().Name);
            return found;
        }

        private static T ByName<T>(Page page, string key) where T : Element
        {
            try
            {
                return page.FindByName(key) as T;
            }
            catch (InvalidOperationException)
            {
                // A page built in code has no names.
                return null;
            }
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            if (element is Page page)
            {
                foreach (var item in page.ToolbarItems)
                {
                    yield return item;
                }
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (Element descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        private static string TextOf(Element element)
        {
            switch (element)
            {
                case Button button: return button.Text;
                case Label label: return label.Text;
                case MenuItem item: return item.Text;
                case InputView input: return input.Placeholder;
                default: return null;
            }
        }

        #endregion

        #region Acting

        /// <summary>
        /// Types into an Entry, Editor or SearchBar (found by x:Name or placeholder).
        /// </summary>
        public void Type(string key, string text, Page page = null)
        {
            var input = Find<InputView>(key, page);
            Run(() => input.Text = text);
        }

        public void Click(string key, Page page = null)
        {
            var button = Find<Button>(key, page);
            Assert.True(button.IsEnabled, "Button \"" + key + "\" is disabled.");
            Run(() => ((IButtonController)button).SendClicked());
        }

        /// <summary>
        /// Activates a toolbar item of the page (found by x:Name or text).
        /// </summary>
        public void Toolbar(string key, Page page = null)
        {
            var item = Find<ToolbarItem>(key, page);
            Run(() => ((IMenuItemController)item).Activate());
        }

        /// <summary>
        /// Taps the view (found by x:Name or text), or the nearest of its parents with a tap gesture.
        /// </summary>
        public void Tap(string key, Page page = null)
        {
            Element element = Find<Element>(key, page);
            while (!(element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
            {
                element = element.Parent;
                Assert.True(element != null, "Nothing to tap at \"" + key + "\".");
            }
            var target = (View)element;
            Run(() => target.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(target));
        }

        /// <summary>
        /// Taps a row of a ListView (found by x:Name): its ItemTapped and ItemSelected fire.
        /// </summary>
        public void TapRow(string listKey, int row, Page page = null)
        {
            var list = Find<ListView>(listKey, page);
            Run(() => list.NotifyRowTapped(row, null));
        }

        /// <summary>
        /// Scrolls a ListView (found by x:Name) to its end: the last row's ItemAppearing fires.
        /// </summary>
        public void ScrollToEnd(string listKey, Page page = null)
        {
            var list = Find<ListView>(listKey, page);
            Run(() => list.SendCellAppearing(((ITemplatedItemsView<Cell>)list).TemplatedItems.Last()));
        }

        public IList Rows(string listKey, Page page = null)
        {
            var list = Find<ListView>(listKey, page);
            return AndroidSystem.Invoke(() => list.ItemsSource?.Cast<object>().ToList() ?? new List<object>());
        }

        /// <summary>
        /// The phone's back button: the modal on top, else the main page, gets it.
        /// </summary>
        public void Back()
        {
            Run(() => (Root.Navigation.ModalStack.LastOrDefault() ?? Root).SendBackButtonPressed());
        }

        /// <summary>
        /// The buttons the user will tap in the next alerts or action sheets, in order.
        /// </summary>
        public void Answer(params string[] answers)
        {
            foreach (string answer in answers)
            {
                Forms.Answers.Enqueue(answer);
            }
        }

        /// <summary>
        /// Signs in on the login page on top, as the user does.
        /// </summary>
        public void Login(string user = "admin", string office = "BC001", string password = ServerFixture.Password)
        {
            Type("Bưu cục", office);
            Type("Tên đăng nhập", user);
            Type("Mật khẩu", password);
            Click("Đăng nhập");
        }

        #endregion
    }
}
