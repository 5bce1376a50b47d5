// Stand-in for the Android system itself (not an API the app calls): the main thread with its
// message queue, the activity stack, activity results, and the driver used by Program and tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;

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
