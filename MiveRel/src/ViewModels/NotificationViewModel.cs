/*
 * Combines the sent and received notification lists into one view model that loads both, forwards
 * their errors and handles the new-notification count. Both children's ProcessDataError events
 * reach ErrorNotify with the child as sender, so a listener can tell which list failed.
 * LoadNewNotification refreshes only the received count. ReadNewNotification reloads the received
 * preview and then zeroes the count and clears HasNewNotification.
 */
namespace MiveRel.ViewModels
{
    public class NotificationViewModel : BaseItemViewModel
    {
        public SendNotificationViewModel SendNotification { get; set; }
        public ReceiveNotificationViewModel ReceiveNotification { get; set; }

        public NotificationViewModel()
        {
            SendNotification = new SendNotificationViewModel();
            ReceiveNotification = new ReceiveNotificationViewModel();
            ReceiveNotification.ProcessDataError += Notification_ProcessDataError;
            SendNotification.ProcessDataError += Notification_ProcessDataError;
        }

        void Notification_ProcessDataError(object sender, string error)
        {
            ErrorNotify(sender, error);
        }

        public void LoadData()
        {
            ReceiveNotification.LoadData();
            SendNotification.LoadData();
        }

        public void LoadNewNotification()
        {
            ReceiveNotification.LoadNewNotificattionCount();
        }

        public void ReadNewNotification()
        {
            ReceiveNotification.LoadNotificationPreview(true, false);
            ReceiveNotification.HasNewNotification = false;
            ReceiveNotification.NotificationCount = 0;
        }
    }
}
