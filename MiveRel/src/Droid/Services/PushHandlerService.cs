using System;
using Android.App;
using Android.Content;
using Gcm.Client;
using MiveRel.Portable.Commons;

namespace MiveRel.Droid.Services
{
    /// <summary>
    /// Keeps the push registration id where MainActivity reads it, and shows each message as a
    /// notification that opens the app on its notification page.
    /// </summary>
    public class PushHandlerService : GcmServiceBase
    {
        public PushHandlerService() : base(GcmBroadcastReceiver.SENDER_IDS)
        {
        }

        protected override void OnRegistered(Context context, string registrationId)
        {
            ISharedPreferences prefs = context.GetSharedPreferences("AppData", FileCreationMode.Private);
            prefs.Edit().PutString("DeviceId", registrationId).Commit();
            GlobalParameter.PUSH_ID = registrationId;
        }

        protected override void OnMessage(Context context, Intent intent)
        {
            string message = intent.GetStringExtra("message");
            App.NotificationMessage = message;

            var startIntent = new Intent(context, typeof(MainActivity));
            // A fresh MainActivity in a cleared task: the one running goes, so leaving closes the app.
            startIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            var notification = new Notification.Builder(context)
                .SetContentTitle(GlobalParameter.NOTIFY_CAPTION_STRING)
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(context, 0, startIntent, PendingIntentFlags.UpdateCurrent))
                .Build();
            var manager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            manager.Notify(0, notification);
        }

        protected override void OnError(Context context, string errorId)
        {
            Console.WriteLine("GCM error: " + errorId);
        }
    }
}
