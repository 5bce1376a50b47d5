// Stand-in for ZXing.Mobile (ZXing.Net.Mobile): the camera scanner, a device. Scan returns, as a
// ZXing.Result of ZXing.Net, the code in front of the camera (DeviceSettings.ScannedCode), or null
// when there is none (the user cancels). Initialize takes the Android application.
using System;
using System.Threading.Tasks;
using Stubs;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public static void Initialize(object application)
        {
        }

        public Task<Result> Scan()
        {
            string code = DeviceSettings.ScannedCode;
            Console.WriteLine("[scan] " + (code ?? "cancelled"));
            return Task.FromResult(code == null ? null : new Result(code, null, null, BarcodeFormat.CODE_128));
        }
    }
}
