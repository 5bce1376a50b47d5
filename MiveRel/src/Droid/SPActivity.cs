using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Xamarin.Controls;

namespace MiveRel.Droid
{
    /// <summary>
    /// The signature screen: the user signs on the pad and saves; the signature is written as a JPEG
    /// to the path given in the "ImagePath" extra, and the caller gets Result.Ok.
    /// </summary>
    [Activity(Label = "Chữ ký", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SPActivity : Activity
    {
        #region Fields
        private SignaturePadView _signaturePad;
        private string _imagePath;
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            _imagePath = Intent.GetStringExtra("ImagePath");

            _signaturePad = new SignaturePadView(this);
            var saveButton = new Button(this) { Text = "Lưu" };
            saveButton.Click += SaveClicked;

            var layout = new LinearLayout(this);
            layout.AddView(_signaturePad);
            layout.AddView(saveButton);
            SetContentView(layout);
        }

        private void SaveClicked(object sender, EventArgs e)
        {
            using (Bitmap image = _signaturePad.GetImage())
            using (var stream = new FileStream(_imagePath, FileMode.Create))
            {
                image.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            }
            SetResult(Result.Ok);
            Finish();
        }
    }
}
