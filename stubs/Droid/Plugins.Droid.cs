// Stand-in for the Android parts of ImageCircle.Forms.Plugin (the renderer's Init) and
// Xamarin.Insights (crash reports, printed). UserDialogs.Init and MobileBarcodeScanner.Initialize
// are in stubs/Portable, beside the rest of those libraries.
using System;
using Android.Content;

namespace ImageCircle.Forms.Plugin.Droid
{
    public class ImageCircleRenderer
    {
        /// <summary>
        /// Nothing to register: there are no renderers headless.
        /// </summary>
        public static void Init()
        {
        }
    }
}

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity
        {
            Warning,
            Error,
            Critical
        }

        public static void Initialize(string apiKey, Context appContext)
        {
            Console.WriteLine("[insights] initialized");
        }

        public static void Report(Exception exception)
        {
            Report(exception, Severity.Error);
        }

        public static void Report(Exception exception, Severity warningLevel)
        {
            Console.WriteLine("[insights] " + warningLevel + ": " + exception);
        }
    }
}
