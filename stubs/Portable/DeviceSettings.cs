// Stand-in for the phone itself: what its sensors, camera and storage hold. Tests and Program set
// these; the stand-ins of XLabs, ZXing.Mobile, SignaturePad, PCLStorage, Plugin.DeviceInfo, Lotz.Xam.Messaging
// and Android's shared preferences read them.
using System;
using System.IO;

namespace Stubs
{
    public static class DeviceSettings
    {
        private static string _dataFolder = Environment.GetEnvironmentVariable("MIVEREL_DATA");

        /// <summary>
        /// The app's private data folder (PCLStorage's LocalStorage, shared preferences, outbox):
        /// MIVEREL_DATA, else MiveRel under the temp folder. It is created when first used.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_dataFolder))
                    _dataFolder = Path.Combine(Path.GetTempPath(), "MiveRel");
                Directory.CreateDirectory(_dataFolder);
                return _dataFolder;
            }
            set { _dataFolder = value; }
        }

        /// <summary>
        /// The folder an e-mail is written to when the app sends one.
        /// </summary>
        public static string Outbox
        {
            get { return Path.Combine(DataFolder, "outbox"); }
        }

        /// <summary>
        /// The device id (IMEI); an emulator reports fifteen zeros.
        /// </summary>
        public static string DeviceId { get; set; } = "000000000000000";

        /// <summary>
        /// Where the GPS finds the device; null means no fix.
        /// </summary>
        public static double? Latitude { get; set; } = 21.0285;

        public static double? Longitude { get; set; } = 105.8542;

        /// <summary>
        /// The image file the camera takes; null means the user backs out of the camera.
        /// </summary>
        public static string CameraImage { get; set; }

        /// <summary>
        /// The barcode in front of the camera when scanning; null means the scan is cancelled.
        /// </summary>
        public static string ScannedCode { get; set; }

        /// <summary>
        /// The image file of what the user draws on the signature pad; null means nothing is drawn.
        /// </summary>
        public static string Signature { get; set; }
    }
}
