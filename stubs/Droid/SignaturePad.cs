// Stand-in for Xamarin.Controls.SignaturePad (Android): the pad the user signs on, a device. What
// the user drew is the image file of DeviceSettings.Signature; nothing drawn is a blank white image.
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Stubs;

namespace Xamarin.Controls
{
    public class SignaturePadView : View
    {
        /// <summary>
        /// A 1x1 white PNG.
        /// </summary>
        private const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==";

        public SignaturePadView(Context context) : base(context)
        {
        }

        public bool IsBlank
        {
            get { return string.IsNullOrEmpty(DeviceSettings.Signature); }
        }

        public Bitmap GetImage()
        {
            return new Bitmap(IsBlank ? Convert.FromBase64String(BlankPng) : File.ReadAllBytes(DeviceSettings.Signature));
        }
    }
}
