/*
 * Shows app information by filling a view model with the device id from CenterController and a
 * fixed logo image address, then binding it.
 */
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MiveRel.Pages
{
    public partial class AppInfo : ContentPage
    {
        AppInfoVM _vm = new AppInfoVM();

        public AppInfo()
        {
            InitializeComponent();
            _vm.DeviceID = CenterController.DeviceId;
            _vm.Avatar = "http://app.example/api/images/icon/logo.png";
            BindingContext = _vm;
        }
    }
}
