// Stand-in for Gcm.Client (Google Cloud Messaging): registering hands the app's push service a new
// registration id; GcmClient.Deliver is Google's server sending this device a message. Either goes
// to the app's receiver (the GcmBroadcastReceiverBase in the app), which runs its service off the
// main thread.
using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace Gcm.Client
{
    public static class GcmClient
    {
        /// <summary>
        /// The device has Google Play services.
        /// </summary>
        public static void CheckDevice(Context context)
        {
        }

        /// <summary>
        /// The app declares a GCM receiver.
        /// </summary>
        public static void CheckManifest(Context context)
        {
            FindReceiver(context);
        }

        public static void Register(Context context, params string[] senderIds)
        {
            Broadcast(context, senderIds != null && senderIds.Length > 0
                ? new Intent().PutExtra("registration_id", "APA91b" + Guid.NewGuid().ToString("N"))
                : new Intent().PutExtra("error", "INVALID_SENDER"));
        }

        /// <summary>
        /// Driver: a push message (its data as the intent's extras) arrives at the running app.
        /// </summary>
        public static void Deliver(Intent message)
        {
            Broadcast(AndroidSystem.Top ?? throw new InvalidOperationException("The app is not running."), message);
        }

        private static void Broadcast(Context context, Intent intent)
        {
            var receiver = (BroadcastReceiver)Activator.CreateInstance(FindReceiver(context));
            AndroidSystem.Post(() => receiver.OnReceive(context, intent));
        }

        private static Type FindReceiver(Context context)
        {
            Type receiver = context.GetType().Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && t.BaseType != null
                && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>));
            return receiver ?? throw new InvalidOperationException("The app declares no GcmBroadcastReceiverBase receiver.");
        }
    }

    public abstract class GcmBroadcastReceiverBase<TService> : BroadcastReceiver where TService : GcmServiceBase, new()
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var service = new TService();
            AndroidSystem.Background(() => service.Handle(intent));
        }
    }

    public abstract class GcmServiceBase : Service
    {
        protected GcmServiceBase(params string[] senderIds)
        {
        }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);

        protected abstract void OnError(Context context, string errorId);

        internal void Handle(Intent intent)
        {
            string registrationId = intent.GetStringExtra("registration_id");
            string error = intent.GetStringExtra("error");
            if (registrationId != null)
                OnRegistered(this, registrationId);
            else if (error != null)
                OnError(this, error);
            else
                OnMessage(this, intent);
        }
    }
}
