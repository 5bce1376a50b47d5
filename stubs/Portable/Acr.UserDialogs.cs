// Stand-in for Acr.UserDialogs: the loading popup. Shown and hidden are printed; Init takes the
// Android activity factory (typed object here, so the portable app can call Instance).
using System;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);

        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        private static Func<object> _topActivity;

        public static IUserDialogs Instance { get; } = new UserDialogs();

        public static void Init(Func<object> topActivity)
        {
            _topActivity = topActivity;
        }

        /// <summary>
        /// Whether the loading popup is on screen (for the driver).
        /// </summary>
        public static bool IsLoading { get; private set; }

        public void ShowLoading(string title = null)
        {
            if (_topActivity == null)
                throw new InvalidOperationException("UserDialogs.Init was not called.");
            IsLoading = true;
            Console.WriteLine("[loading] " + title);
        }

        public void HideLoading()
        {
            if (IsLoading)
                Console.WriteLine("[loading hidden]");
            IsLoading = false;
        }
    }
}
