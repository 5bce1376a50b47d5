using Gcm.Client;

namespace MiveRel.Droid.Services
{
    /// <summary>
    /// Receives what Google's push service sends this app (a registration id or a message) and hands
    /// it to PushHandlerService.
    /// </summary>
    public class GcmBroadcastReceiver : GcmBroadcastReceiverBase<PushHandlerService>
    {
        /// <summary>
        /// The project number the app registers under with the push service.
        /// </summary>
        public static string[] SENDER_IDS = new string[] { "MIVEREL_GCM_SENDER_ID" };
    }
}
