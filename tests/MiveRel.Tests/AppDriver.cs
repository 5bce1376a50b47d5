using System.Collections;
using Acr.UserDialogs;
using Android.App;
using MiveRel.Droid;
using MiveRel.Pages;
using MiveRel.Pages.Extensions;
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

        /// <summary>
        /// An error alert as Alerts lists it.
        /// </summary>
        public static string Error(string message) => GlobalParameter.ERROR_CAPTION_STRING + ": " + message;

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

        /// <summary>
        /// Every view of that type inside the page on top (or the element given), in the order
        /// they stand.
        /// </summary>
        public List<T> Views<T>(Element parent = null) where T : Element
        {
            parent = parent ?? Top;
            return AndroidSystem.Invoke(() => Descendants(parent).OfType<T>().ToList());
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

        /// <summary>
        /// Types into an entry and moves on: it gets the focus, the text, then loses the focus, as
        /// its Unfocused handler expects.
        /// </summary>
        public void Fill(string key, string text, Page page = null)
        {
            var input = Find<InputView>(key, page);
            Run(() =>
            {
                ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                input.Text = text;
                ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            });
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
            Tap(Find<Element>(key, page), key);
        }

        /// <summary>
        /// Taps the view, or the nearest of its parents with a tap gesture.
        /// </summary>
        public void Tap(Element element, string key = null)
        {
            key = key ?? element.GetType().Name;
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
        /// Taps the last tappable view of a row of the list: its ✕, or its "Sửa" or "Xóa".
        /// </summary>
        public void TapRowButton(ListView list, int row)
        {
            Run(() =>
            {
                var cell = (ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[row];
                var button = cell.View.LogicalChildren.OfType<View>().Last(v => v.GestureRecognizers.Any());
                ((TapGestureRecognizer)button.GestureRecognizers[0]).SendTapped(button);
            });
        }

        /// <summary>
        /// Taps the picker row (found by x:Name or text), then picks the first item of the list
        /// that opens that starts with the text; waits until what the choice loads is there.
        /// </summary>
        public void Pick(string row, string item)
        {
            Tap(row);
            Assert.IsType<ListPickerExtendedPage>(Top);
            TapRow(null, Rows(null).Cast<string>().ToList().FindIndex(t => t.StartsWith(item)));
            WaitFor(() => !UserDialogs.IsLoading);
        }

        /// <summary>
        /// Scrolls a ListView (found by x:Name) to its end: the last row's ItemAppearing fires.
        /// </summary>
        public void ScrollToEnd(string listKey, Page page = null)
        {
            var list = Find<ListView>(listKey, page);
            Run(() => list.SendCellAppearing(((ITemplatedItemsView<Cell>)list).TemplatedItems.Last()));
        }

        /// <summary>
        /// The texts a row of a ListView (found by x:Name) shows, in the order they stand; its
        /// check box is left out.
        /// </summary>
        public List<string> RowTexts(string listKey, int row)
        {
            var list = Find<ListView>(listKey);
            return AndroidSystem.Invoke(() => Descendants(((ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[row]).View)
                .OfType<Label>().Select(l => l.Text).Where(t => t != "☐" && t != "☑").ToList());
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
        /// Does what the action does while the server answers nothing the app can read, so each
        /// request fails; then the server is back.
        /// </summary>
        public void Offline(Action action)
        {
            GlobalParameter.HOST = Server.Host + "offline/";
            action();
            Server.UseHost();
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
        /// Taps the menu item with that id in the menu.
        /// </summary>
        public void OpenMenu(int id)
        {
            var menus = Rows("MenusList", Menu).Cast<MenuItemViewModel>().ToList();
            TapRow("MenusList", menus.FindIndex(m => m.Id == id), Menu);
        }

        /// <summary>
        /// The sign button, the signature screen and its save button; returns the signature the
        /// screen saved, which comes back to the page.
        /// </summary>
        public byte[] Sign()
        {
            DeviceSettings.Signature = Path.Combine(DeviceSettings.DataFolder, "signature.png");
            File.WriteAllBytes(DeviceSettings.Signature, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            Click("Ký nhận");
            Assert.IsType<SPActivity>(AndroidSystem.Top);
            AndroidSystem.Click("Lưu");
            Idle();
            return File.ReadAllBytes(DeviceSettings.Signature);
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
