// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo): the platform the app runs on, Android,
// and the device id of DeviceSettings.
using Stubs;

namespace Plugin.DeviceInfo
{
    public enum Platform
    {
        Android
    }

    public interface IDeviceInfo
    {
        string Id { get; }

        Platform Platform { get; }
    }

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new DeviceInfoImplementation();

        private class DeviceInfoImplementation : IDeviceInfo
        {
            public string Id
            {
                get { return DeviceSettings.DeviceId; }
            }

            public Platform Platform
            {
                get { return Platform.Android; }
            }
        }
    }
}
