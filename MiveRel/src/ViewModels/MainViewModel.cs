/*
 * Holds the side menu for the main screen, forwards notification-count refreshes to it, and asks
 * the controller whether a device id is registered.
 */
using API.Models;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.ViewModels
{
    public class MainViewModel : BaseItemViewModel
    {
        private MenuPageViewModel _menu;
        public MenuPageViewModel Menu
        {
            get
            {
                return this._menu;
            }
            set
            {
                this.SetProperty(ref this._menu, value);
            }
        }

        public MainViewModel()
        {
            this.Menu = new MenuPageViewModel();
        }

        public void LoadNotificationCounter()
        {
            this.Menu.LoadNotificationCounter();
        }

        public bool CheckDeviceIsRegister(string deviceid)
        {
            // Not awaited; the result's Data is read directly as a bool.
            var response = App.Controller.CheckDeviceAsync(deviceid);
            if(response.Data)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
