using System.IO;
using Acr.UserDialogs;
using MiveRel.Portable.Commons;
using XLabs.Ioc;
using XLabs.Platform.Device;
using Xamarin.Forms;

namespace MiveRel.Commons
{
    /// <summary>
    /// Alerts, the loading popup and device facts shared by the pages and view models.
    /// </summary>
    public static class CommonHelper
    {
        #region Dialogs

        public static void ShowMessage(string title, string message, Page page)
        {
            page.DisplayAlert(title, message, "Đồng ý");
        }

        /// <summary>
        /// A second show only changes the text; a hide with nothing shown does nothing.
        /// </summary>
        public static void ShowLoadingPopup(string text)
        {
            UserDialogs.Instance.ShowLoading(text);
        }

        public static void HideLoadingPopup()
        {
            UserDialogs.Instance.HideLoading();
        }

        #endregion

        #region Device

        /// <summary>
        /// The device id registered in MainActivity's container; the server knows the phone by it.
        /// </summary>
        public static string GetIMEI()
        {
            return Resolver.Resolve<IDevice>().Id;
        }

        /// <summary>
        /// The body of the "register your phone" mail.
        /// </summary>
        public static string GetDeviceInfo()
        {
            var device = Resolver.Resolve<IDevice>();
            return string.Format("{0}: {1}\n{2} {3}\n{4} {5}\n{6}",
                GlobalParameter.IMEI_CAPTION_STRING, device.Id,
                device.Manufacturer, device.Name,
                Device.RuntimePlatform, device.FirmwareVersion,
                GetAppVersion());
        }

        public static string GetAppVersion()
        {
            return typeof(CommonHelper).Assembly.GetName().Version.ToString();
        }

        #endregion

        public static byte[] ConvertStreamToArray(Stream stream)
        {
            stream.Position = 0;
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
