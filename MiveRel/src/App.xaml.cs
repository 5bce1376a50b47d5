using System.Collections.Generic;
using MiveRel.Pages;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel
{
    public partial class App : Application
    {
        #region Properties

        /// <summary>
        /// The one client of the REST server that every view model calls.
        /// </summary>
        public static CenterController Controller = new CenterController();

        /// <summary>
        /// The menu the signed-in user may use; MainActivity hands it to a new App when the activity
        /// is created again.
        /// </summary>
        public static List<MenuItemViewModel> MENUS = new List<MenuItemViewModel>();

        /// <summary>
        /// Set by the push service when a notification opens the app.
        /// </summary>
        public static string NotificationMessage;
        #endregion

        public App()
        {
            InitializeComponent();
            MainPage = new RootPage();
        }

        /// <summary>
        /// Starts on the notifications, with the menu already loaded and no login dialog.
        /// </summary>
        public App(List<MenuItemViewModel> menus)
        {
            InitializeComponent();
            MainPage = new RootPage(menus);
        }
    }
}
