// Stand-in for Android.App (Mono.Android): activities with OnCreate, a content view, the back
// button, activity results and Finish, the application, services, Result and the Activity attribute. The system's side is AndroidSystem.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public bool MainLauncher { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
    }

    public abstract class Service : Context
    {
    }

    public class Activity : Context
    {
        internal Activity Caller;
        internal int RequestCode;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;

        /// <summary>
        /// The intent that started this activity.
        /// </summary>
        public Intent Intent { get; set; }

        public Application Application
        {
            get { return AndroidSystem.Application; }
        }

        internal View ContentView { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// The target starts once the current main-thread work is done; when it finishes, this
        /// activity's OnActivityResult gets the request code and its result.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidSystem.Post(() => AndroidSystem.Launch(intent, this, requestCode));
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        /// <summary>
        /// The back button: the activity finishes with the result it has (Canceled unless set).
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            AndroidSystem.Finish(this);
        }

        internal void PerformCreate()
        {
            OnCreate(null);
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }
    }
}
