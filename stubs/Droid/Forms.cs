// Stand-in for Xamarin.Forms.Platform.Android (the Android side of Xamarin.Forms): Forms.Init
// installs a headless platform (main-thread calls, timers, named sizes, system resources) and
// FormsApplicationActivity.LoadApplication starts the app. There is no renderer: the "screen" is
// the chain of pages on top (top modal or main page, down through flyout, navigation and tabbed
// pages). After each piece of main-thread work, each page that came on screen gets
// IsPlatformEnabled and Appearing, each page that left gets Disappearing. Alerts and action sheets
// are printed, logged in Alerts and answered from Answers (cancel when it is empty). The isolated
// storage (UriImageSource's cache) is the isolated-storage folder of DeviceSettings.DataFolder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Stubs;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object _subscriber = new object();
        private static Application _application;
        private static Application _starting;
        private static List<Page> _onScreen = new List<Page>();
        private static bool _initialized;

        public static Context Context { get; private set; }

        /// <summary>
        /// The answers the user gives, in order: for an alert the text of the button tapped (the
        /// accept text accepts, anything else cancels; an alert with one button takes none), for an
        /// action sheet the text of the button tapped.
        /// </summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Every alert ("title: message") and action sheet ("title: button | button") shown.
        /// </summary>
        public static ConcurrentQueue<string> Alerts { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// The innermost page on screen.
        /// </summary>
        public static Page TopPage { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (_initialized)
                return;

            _initialized = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, AlertArguments>(_subscriber, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_subscriber, Page.ActionSheetSignalName, OnActionSheet);
            AndroidSystem.AfterEach += Refresh;
        }

        internal static void Load(Application application)
        {
            Application.SetCurrentApplication(application);
            _application = _starting = application;
        }

        #region Screen

        private static void Refresh()
        {
            // As on a phone, the app starts after OnCreate and before its pages come on screen.
            Application starting = _starting;
            _starting = null;
            starting?.SendStart();

            // Appearing handlers may change the screen again (a login modal, for one).
            for (int round = 0; round < 10 && _application != null; round++)
            {
                var visible = new List<Page>();
                Page main = _application.MainPage;
                if (main != null)
                    Visit(main.Navigation.ModalStack.LastOrDefault() ?? main, visible);
                if (visible.SequenceEqual(_onScreen))
                    return;

                var gone = _onScreen.Except(visible).Reverse().ToList();
                var come = visible.Except(_onScreen).ToList();
                _onScreen = visible;
                foreach (Page page in gone)
                    page.SendDisappearing();
                foreach (Page page in come)
                    page.IsPlatformEnabled = true;
                if (TopPage != visible.LastOrDefault())
                {
                    TopPage = visible.LastOrDefault();
                    Console.WriteLine("[screen] " + TopPage?.GetType().Name + " \"" + TopPage?.Title + "\"");
                }
                foreach (Page page in come)
                    page.SendAppearing();
            }
        }

        private static void Visit(Page page, List<Page> visible)
        {
            if (page == null)
                return;
            visible.Add(page);
            if (page is FlyoutPage flyout)
            {
                Visit(flyout.Flyout, visible);
                Visit(flyout.Detail, visible);
            }
            else if (page is IPageContainer<Page> container)
            {
                Visit(container.CurrentPage, visible);
            }
        }

        #endregion

        #region Alerts

        private static void OnAlert(Page page, AlertArguments args)
        {
            string text = args.Title + ": " + args.Message;
            Alerts.Enqueue(text);
            string answer = null;
            if (args.Accept != null)
                Answers.TryDequeue(out answer);
            bool accepted = answer != null && answer == args.Accept;
            Console.WriteLine("[alert] " + text + " [" + args.Accept + "/" + args.Cancel + "] -> " + (accepted ? args.Accept : args.Cancel));
            AndroidSystem.Post(() => args.SetResult(accepted));
        }

        private static void OnActionSheet(Page page, ActionSheetArguments args)
        {
            string text = args.Title + ": " + string.Join(" | ", args.Buttons);
            Alerts.Enqueue(text);
            string answer;
            if (!Answers.TryDequeue(out answer))
                answer = args.Cancel;
            Console.WriteLine("[action sheet] " + text + " [" + args.Cancel + "] -> " + answer);
            AndroidSystem.Post(() => args.SetResult(answer));
        }

        #endregion

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired
            {
                get { return !AndroidSystem.IsMainThread; }
            }

            public string RuntimePlatform
            {
                get { return Device.Android; }
            }

            public OSAppTheme RequestedTheme
            {
                get { return OSAppTheme.Light; }
            }

            public void BeginInvokeOnMainThread(Action action)
            {
                AndroidSystem.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new HeadlessTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            }

            public string GetMD5Hash(string input)
            {
                return GetHash(input);
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                throw new NotSupportedException("No image is downloaded without a renderer.");
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                return new IsolatedStorage();
            }

            public void OpenUriAction(Uri uri)
            {
                Console.WriteLine("[open] " + uri);
            }

            /// <summary>
            /// The callback runs on the main thread every interval until it returns false.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Run(async () =>
                {
                    bool again = true;
                    while (again)
                    {
                        await Task.Delay(interval);
                        var done = new TaskCompletionSource<bool>();
                        AndroidSystem.Post(() =>
                        {
                            again = false;
                            try
                            {
                                again = callback();
                            }
                            finally
                            {
                                done.SetResult(true);
                            }
                        });
                        await done.Task;
                    }
                });
            }

            public void QuitApplication()
            {
                Console.WriteLine("[quit]");
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest();
            }
        }

        /// <summary>
        /// Paths are relative to the isolated-storage folder of the current data folder.
        /// </summary>
        private class IsolatedStorage : IIsolatedStorageFile
        {
            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path)
            {
                return Task.FromResult(Directory.Exists(Full(path)));
            }

            public Task<bool> GetFileExistsAsync(string path)
            {
                return Task.FromResult(File.Exists(Full(path)));
            }

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            {
                return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }

            private static string Full(string path)
            {
                return Path.Combine(DeviceSettings.DataFolder, "isolated-storage", path);
            }
        }

        private class HeadlessTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => AndroidSystem.Post(() => SendSignals(16)), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private class HeadlessDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize
            {
                get { return new Size(1080, 1920); }
            }

            public override Size ScaledScreenSize
            {
                get { return new Size(360, 640); }
            }

            public override double ScalingFactor
            {
                get { return 3; }
            }
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Makes the app current and starts it; its pages come on screen after this main-thread work.
        /// </summary>
        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            global::Xamarin.Forms.Forms.Load(application);
        }
    }
}
