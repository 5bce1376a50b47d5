// Stand-in for the Android system itself (not an API the app calls): the main thread with its
// message queue, the activity stack, activity results, the status bar, the speaker, the phone's
// Documents folder, and the driver used by Program and tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Work posted to the main thread runs there in order. Pending work (queued, running, async void
    /// methods started on the main thread, background service work) is counted, so WaitIdle can wait
    /// until the app has nothing left to do.
    /// </summary>
    public static class AndroidSystem
    {
        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static readonly List<Activity> _activities = new List<Activity>();
        private static readonly Thread _mainThread;
        private static int _pending;

        static AndroidSystem()
        {
            // A phone has its Documents folder (SpecialFolder.Personal is "" on Linux without it).
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
            _mainThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _mainThread.Start();
        }

        #region Driver

        public static Application Application { get; } = new Application();

        /// <summary>
        /// The activity on top of the stack.
        /// </summary>
        public static Activity Top
        {
            get { lock (_activities) return _activities.LastOrDefault(); }
        }

        /// <summary>
        /// Exceptions that reached the main loop and that no UnhandledExceptionRaiser handler took:
        /// on a phone, the app would have crashed.
        /// </summary>
        public static ConcurrentQueue<Exception> Crashes { get; } = new ConcurrentQueue<Exception>();

        /// <summary>
        /// The status bar's manager (Context.NotificationService); CancelAll clears it.
        /// </summary>
        public static NotificationManager NotificationManager { get; } = new NotificationManager();

        /// <summary>
        /// The notifications in the status bar, one per id.
        /// </summary>
        public static IReadOnlyList<Notification> Notifications
        {
            get { return NotificationManager.Shown; }
        }

        /// <summary>
        /// The names of the sounds played, in order.
        /// </summary>
        public static ConcurrentQueue<string> Sounds { get; } = new ConcurrentQueue<string>();

        public static bool IsMainThread
        {
            get { return Thread.CurrentThread == _mainThread; }
        }

        /// <summary>
        /// Starts an activity as the launcher does: creates it on the main thread and calls
        /// OnCreate(null). Call WaitIdle afterwards for what it posted.
        /// </summary>
        public static T Start<T>() where T : Activity
        {
            return (T)Invoke(() => Launch(new Intent(Application, typeof(T)), null, 0));
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(action);
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it; its exception is rethrown here.
        /// </summary>
        public static void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
                return func();

            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        /// <summary>
        /// Taps the button with that text in the top activity's content view (throws if there is
        /// none); the click runs on the main thread after the work queued before it. Call WaitIdle
        /// afterwards.
        /// </summary>
        public static void Click(string text)
        {
            Button button = Invoke(() => Find(Top?.ContentView, text))
                ?? throw new InvalidOperationException("No button \"" + text + "\" on " + Top?.GetType().Name + ".");
            Post(() => button.PerformClick());
        }

        /// <summary>
        /// Waits until the main thread and the app's background work have been idle for a moment.
        /// </summary>
        public static void WaitIdle(int timeoutMilliseconds = 30000)
        {
            if (IsMainThread)
                throw new InvalidOperationException("WaitIdle cannot be called on the main thread.");

            var watch = Stopwatch.StartNew();
            for (int quiet = 0; quiet < 3; quiet = Volatile.Read(ref _pending) == 0 ? quiet + 1 : 0)
            {
                if (watch.ElapsedMilliseconds > timeoutMilliseconds)
                    throw new TimeoutException("The app is still busy after " + timeoutMilliseconds + " ms.");
                Thread.Sleep(10);
            }
        }

        #endregion

        /// <summary>
        /// Called after each piece of main-thread work (the Forms platform refreshes the screen).
        /// </summary>
        internal static event Action AfterEach;

        /// <summary>
        /// Work of a service, off the main thread.
        /// </summary>
        internal static void Background(Action action)
        {
            Interlocked.Increment(ref _pending);
            Task.Run(() =>
            {
                Run(action);
                Interlocked.Decrement(ref _pending);
            });
        }

        internal static Activity Launch(Intent intent, Activity caller, int requestCode)
        {
            // The app has one task: ClearTask finishes every activity in it first.
            if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
            {
                Activity[] task;
                lock (_activities)
                    task = _activities.ToArray();
                foreach (Activity old in task)
                    Finish(old);
            }
            var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            lock (_activities)
                _activities.Add(activity);
            Console.WriteLine("[android] start " + intent.ActivityType.Name);
            activity.PerformCreate();
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            lock (_activities)
            {
                if (!_activities.Remove(activity))
                    return;
            }
            Console.WriteLine("[android] finish " + activity.GetType().Name + " (" + activity.ResultCode + ")");
            if (activity.Caller != null)
                Post(() => activity.Caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData));
        }

        private static Button Find(View view, string text)
        {
            if (view is Button button && button.Text == text)
                return button;
            return view?.Children.Select(child => Find(child, text)).FirstOrDefault(found => found != null);
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            foreach (Action action in _queue.GetConsumingEnumerable())
            {
                Run(action);
                Run(AfterEach);
                Interlocked.Decrement(ref _pending);
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                if (!AndroidEnvironment.Raise(e))
                {
                    Console.WriteLine("FATAL EXCEPTION: " + Thread.CurrentThread.Name + Environment.NewLine + e);
                    Crashes.Enqueue(e);
                }
            }
        }

        /// <summary>
        /// Continuations of awaits on the main thread come back to it; async void methods count as
        /// pending work until they end.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                AndroidSystem.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Invoke(() => d(state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref _pending);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref _pending);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
