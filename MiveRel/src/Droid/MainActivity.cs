/*
 * This is the Android launcher activity that starts the Xamarin.Forms app. It sets up dialogs, the
 * barcode scanner, handling of unhandled exceptions, the XLabs IoC resolver and GCM push
 * registration, then loads App. App is built without arguments when there is no pending
 * notification message and App.MENUS is empty, and with App.MENUS otherwise. Three pages send a
 * shared navigation message that opens SPActivity with an image path, each under its own request
 * code. OnActivityResult uses that code to find the remembered page and tell it to show the signed
 * picture.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using XLabs.Forms;

using Acr.UserDialogs;
using Android.Content;
using MiveRel.Droid.Services;
using ZXing.Mobile;
using ImageCircle.Forms.Plugin.Droid;
using MiveRel.Portable.Commons;
using Gcm.Client;
using Xamarin;
using Xamarin.Forms;
using MiveRel.ViewModels;
using MiveRel.Pages;
using XLabs.Platform.Services;
using XLabs.Platform.Device;
using XLabs.Platform.Mvvm;
using XLabs.Ioc;

namespace MiveRel.Droid
{
    /// <summary>
    /// MainLauncher makes this the entry activity, and the screen stays in portrait for every page
    /// it hosts.
    /// </summary>
    [Activity(Label = "Giao Hang Shop", Icon = "@drawable/icon_orange", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : XLabs.Forms.XFormsApplicationDroid
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Insights is set up before anything else, so the Report calls in the catch blocks and
            // the exception handler have a client to use.
            Insights.Initialize("YOUR_INSIGHTS_API_KEY", this);

            // The two branches run the same steps. They differ only in whether App.MENUS is passed
            // to the App constructor.
            if (string.IsNullOrEmpty(App.NotificationMessage) && !App.MENUS.Any())
            {
                base.OnCreate(bundle);
                UserDialogs.Init(() => (Activity)Forms.Context);
                MobileBarcodeScanner.Initialize(Application);
                // Removing the handler before adding it leaves exactly one subscription, even when
                // OnCreate runs again in the same process.
                AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
                AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
                
                // The first creation builds the container. A later activity instance reuses it and
                // points the registered app at itself, so the app does not keep a destroyed
                // activity as its context.
                if (!Resolver.IsSet)
                    SetIoc();
                else
                {
                    var app = Resolver.Resolve<IXFormsApp>() as IXFormsApp<XFormsApplicationDroid>;
                    app.AppContext = this;
                }
                
                // Check to ensure everything's setup right
                GcmClient.CheckDevice(this);
                GcmClient.CheckManifest(this);

                // Register for push notifications
                // Get the device ID retreived earlier from GCM
                ISharedPreferences prefs = GetSharedPreferences("AppData", FileCreationMode.Private);
                String deviceId = prefs.GetString("DeviceId", "");
                // An empty stored value means there is no saved GCM registration, so registration
                // starts. Otherwise the saved ID becomes the push ID right away.
                if (string.IsNullOrEmpty(deviceId))
                {
                    // Register with GCM
                    GcmClient.Register(this, GcmBroadcastReceiver.SENDER_IDS);
                }
                else {
                    GlobalParameter.PUSH_ID = deviceId;
                }

                // UserDialogs.Init above only stores a lambda that reads Forms.Context. Running
                // Forms.Init after it works, because the context is read only when a dialog is
                // shown.
                Forms.Init(this, bundle);
                ImageCircleRenderer.Init();

                try
                {
                    // If building App throws, the subscriptions below are skipped and the
                    // exception is only reported to Insights.
                    LoadApplication(new App());
                    // All three subscriptions use one message name. The sender type picks which
                    // overload of HandleNativeNavigationMessage runs.
                    MessagingCenter.Subscribe<DeliveryDetailPage, NativeNavigationArgs>(this, "MiveRel.NativeNavigationMessage", HandleNativeNavigationMessage);
                    MessagingCenter.Subscribe<ConfirmCashCODPage, NativeNavigationArgs>(this, "MiveRel.NativeNavigationMessage", HandleNativeNavigationMessage);
                    MessagingCenter.Subscribe<DeliveryReturnDetailPage, NativeNavigationArgs>(this, "MiveRel.NativeNavigationMessage", HandleNativeNavigationMessage);
                }
                catch(Exception e)
                {
                    Insights.Report(e);
                }
            }
            else
            {
                // This repeats the setup of the first branch step for step, so a change to one
                // branch must be made in the other as well.
                base.OnCreate(bundle);
                UserDialogs.Init(() => (Activity)Forms.Context);
                MobileBarcodeScanner.Initialize(Application);
                AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
                AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;

                if (!Resolver.IsSet)
                    SetIoc();
                else
                {
                    var app = Resolver.Resolve<IXFormsApp>() as IXFormsApp<XFormsApplicationDroid>;
                    app.AppContext = this;
                }

                // Check to ensure everything's setup right
                GcmClient.CheckDevice(this);
                GcmClient.CheckManifest(this);

                // Register for push notifications
                // Get the device ID retreived earlier from GCM
                ISharedPreferences prefs = GetSharedPreferences("AppData", FileCreationMode.Private);
                String deviceId = prefs.GetString("DeviceId", "");
                if (string.IsNullOrEmpty(deviceId))
                {
                    //Register with GCM
                    GcmClient.Register(this, GcmBroadcastReceiver.SENDER_IDS);
                }
                else
                {
                    GlobalParameter.PUSH_ID = deviceId;
                }

                Forms.Init(this, bundle);
                ImageCircleRenderer.Init();

                try
                {
                    // The menus already in App.MENUS are handed to the new App instance.
                    LoadApplication(new App(App.MENUS));
                    MessagingCenter.Subscribe<DeliveryDetailPage, NativeNavigationArgs>(this, "MiveRel.NativeNavigationMessage", HandleNativeNavigationMessage);
                    MessagingCenter.Subscribe<ConfirmCashCODPage, NativeNavigationArgs>(this, "MiveRel.NativeNavigationMessage", HandleNativeNavigationMessage);
                    MessagingCenter.Subscribe<DeliveryReturnDetailPage, NativeNavigationArgs>(this, "MiveRel.NativeNavigationMessage", HandleNativeNavigationMessage);
                    
                }
                catch (Exception e)
                {
                    Insights.Report(e);                    
                }
            }
        }

        /// <summary>
        /// This holds the page that last asked for a signature, so OnActivityResult can call back
        /// into it. It is not cleared after use.
        /// </summary>
        public DeliveryDetailPage CurrentDeliveryDetailPage { get; set; }

        void HandleNativeNavigationMessage(DeliveryDetailPage sender, NativeNavigationArgs args)
        {
            CurrentDeliveryDetailPage = sender;
            var intent = new Intent(this, typeof(SPActivity));
            intent.PutExtra("ImagePath", args.imagePath);
            // Request code 0 tells OnActivityResult to notify CurrentDeliveryDetailPage.
            StartActivityForResult(intent, 0);
        }

        public ConfirmCashCODPage CurrentConfirmCashCODPage { get; set; }

        void HandleNativeNavigationMessage(ConfirmCashCODPage sender, NativeNavigationArgs args)
        {
            CurrentConfirmCashCODPage = sender;
            var intent = new Intent(this, typeof(SPActivity));
            intent.PutExtra("ImagePath", args.imagePath);
            // Request code 1 tells OnActivityResult to notify CurrentConfirmCashCODPage.
            StartActivityForResult(intent, 1);
        }

        public DeliveryReturnDetailPage CurrentDeliveryReturnDetailPage { get; set; }

        /// <summary>
        /// Request code 2 marks the delivery return page.
        /// </summary>
        void HandleNativeNavigationMessage(DeliveryReturnDetailPage sender, NativeNavigationArgs args)
        {
            CurrentDeliveryReturnDetailPage = sender;
            var intent = new Intent(this, typeof(SPActivity));
            intent.PutExtra("ImagePath", args.imagePath);
            StartActivityForResult(intent, 2);
        }

        /// <summary>
        /// Only Result.Ok is acted on, so a cancelled SPActivity leaves the page as it was. The
        /// returned data intent is not read, and the page is simply told to display the signed
        /// picture. For example, code 2 with Ok and a stored return page calls that page's
        /// DisplaySignedPictureAndroid.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                // The null check covers a result whose page was never recorded in this activity
                // instance.
                if (requestCode == 0 && CurrentDeliveryDetailPage != null)
                {
                    this.CurrentDeliveryDetailPage.DisplaySignedPictureAndroid();
                }
                if (requestCode == 1 && CurrentConfirmCashCODPage != null)
                {
                    this.CurrentConfirmCashCODPage.DisplaySignedPictureAndroid();
                }
                if (requestCode == 2 && CurrentDeliveryReturnDetailPage != null)
                {
                    this.CurrentDeliveryReturnDetailPage.DisplaySignedPictureAndroid();
                }

            }
        }

        /// <summary>
        /// Marking the exception handled keeps the process alive, and it is reported as a warning
        /// rather than a crash. Static, so a recreated activity replaces the handler rather than
        /// adding one and keeping the old activity alive.
        /// </summary>
        static void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            // simply sets e.Handled = true
            e.Handled = true;
            Insights.Report(e.Exception, Insights.Severity.Warning);
        }

        /// <summary>
        /// This builds the XLabs container once per process. The app wrapper is initialised with
        /// this activity before it is registered.
        /// </summary>
        private void SetIoc()
        {
            var container = new XLabs.Ioc.SimpleContainer();
            var app = new XFormsAppDroid();
            app.Init(this, true);

            // IDevice and IDisplay are registered as factories, and IDisplay resolves IDevice each
            // time it is requested. The secure storage is keyed with the characters of the device
            // ID, so what it stores is bound to that ID.
            container.Register<IDevice>(t => AndroidDevice.CurrentDevice)
                .Register<IDisplay>(t => t.Resolve<IDevice>().Display)
                .Register<IDependencyContainer>(container)
                .Register<IXFormsApp>(app)
                .Register<ISecureStorage>(t => new KeyVaultStorage(t.Resolve<IDevice>().Id.ToCharArray()));               
                
            // After this, Resolver.IsSet is true, so a later OnCreate takes the branch that reuses
            // the registered app.
            Resolver.SetResolver(container.GetResolver());

        }

    }

}
