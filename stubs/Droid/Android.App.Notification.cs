// Stand-in for Android's status-bar notifications (Android.App: Notification with its Builder,
// NotificationManager, PendingIntent). A notification shown is printed and kept in
// AndroidSystem.Notifications; its ContentIntent.Send() is the user tapping it.
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    public sealed class PendingIntent
    {
        private readonly Context _context;
        private readonly Intent _intent;

        private PendingIntent(Context context, Intent intent)
        {
            _context = context;
            _intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, intent);
        }

        /// <summary>
        /// Starts the activity of its intent, once the current main-thread work is done.
        /// </summary>
        public void Send()
        {
            _context.StartActivity(_intent);
        }
    }

    public class Notification
    {
        public PendingIntent ContentIntent;

        /// <summary>
        /// Title and text as shown (not members of Android's Notification; for the driver).
        /// </summary>
        public string Title { get; private set; }

        public string Text { get; private set; }

        public bool AutoCancel { get; private set; }

        public class Builder
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            public Notification Build()
            {
                return _notification;
            }
        }
    }

    public class NotificationManager
    {
        private readonly Dictionary<int, Notification> _shown = new Dictionary<int, Notification>();

        /// <summary>
        /// Shows the notification; one shown earlier under the same id is replaced.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (_shown)
                _shown[id] = notification;
            System.Console.WriteLine("[notification] " + notification.Title + ": " + notification.Text);
        }

        /// <summary>
        /// The user clears the status bar.
        /// </summary>
        public void CancelAll()
        {
            lock (_shown)
                _shown.Clear();
        }

        internal List<Notification> Shown
        {
            get { lock (_shown) return new List<Notification>(_shown.Values); }
        }
    }
}
