// Stand-in for the Android parts of XLabs (XLabs.Forms.Droid, XLabs.Platform.Droid): the activity
// base class, the app object, the device (id from DeviceSettings; the camera of stubs/Portable)
// and the key-vault secure storage.
using Stubs;
using Xamarin.Forms.Platform.Android;
using XLabs.Platform.Mvvm;
using XLabs.Platform.Services.Media;

namespace XLabs.Forms
{
    public class XFormsApplicationDroid : FormsApplicationActivity
    {
    }

    public class XFormsAppDroid : IXFormsApp<XFormsApplicationDroid>
    {
        public XFormsApplicationDroid AppContext { get; set; }

        /// <summary>
        /// The flag asks for XLabs' own start-up, of which nothing is left headless.
        /// </summary>
        public void Init(XFormsApplicationDroid context, bool initialize)
        {
            AppContext = context;
        }
    }
}

namespace XLabs.Platform.Device
{
    public class AndroidDevice : IDevice
    {
        public static IDevice CurrentDevice { get; } = new AndroidDevice();

        public string Id
        {
            get { return DeviceSettings.DeviceId; }
        }

        public string Name { get; } = "Android SDK built for arm64";

        public string Manufacturer { get; } = "Google";

        public string FirmwareVersion { get; } = "9";

        public IDisplay Display { get; } = new AndroidDisplay();

        public IMediaPicker MediaPicker { get; } = new MediaPicker();

        private class AndroidDisplay : IDisplay
        {
        }
    }
}

namespace XLabs.Platform.Services
{
    /// <summary>
    /// The app only registers it; nothing is stored.
    /// </summary>
    public class KeyVaultStorage : ISecureStorage
    {
        public KeyVaultStorage(char[] password)
        {
        }
    }
}
