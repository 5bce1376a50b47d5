// Stand-in for Lotz.Xam.Messaging (Xam.Plugins.Messaging): the mail app. A mail sent is printed
// and written as a text file to the outbox folder (DeviceSettings.Outbox).
using System;
using System.IO;
using Stubs;

namespace Lotz.Xam.Messaging
{
    public interface IEmailTask
    {
        bool CanSendEmail { get; }

        void SendEmail(string to, string subject, string message);
    }

    public static class MessagingPlugin
    {
        public static IEmailTask EmailMessenger { get; } = new EmailTask();

        private class EmailTask : IEmailTask
        {
            public bool CanSendEmail
            {
                get { return true; }
            }

            public void SendEmail(string to, string subject, string message)
            {
                Directory.CreateDirectory(DeviceSettings.Outbox);
                string path = Path.Combine(DeviceSettings.Outbox, DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".txt");
                File.WriteAllText(path, "To: " + to + "\nSubject: " + subject + "\n\n" + message);
                Console.WriteLine("[mail] to " + to + ": " + subject + " -> " + path);
            }
        }
    }
}
