/*
 * Hosts the app's master-detail shell, with a menu page as master and a navigation-wrapped page as
 * detail. The parameterless constructor opens a modal login first. The login page, the menu page
 * and the notification page all call back into ReloadAfterLogin. That method rebuilds the shared
 * static menu from the user's rights and selects the first entry, which triggers NavigateTo
 * through ItemSelected. It then starts a five-second timer that refreshes the notification
 * counter. NavigateTo swaps the detail for a fresh page picked by menu id, and the back button
 * either pops within the detail or asks to exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.Portable;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using API.Models;
using System.Net.NetworkInformation;
using MiveRel.Pages.Extensions;
using MiveRel.Commons;
using API;
using System.Timers;
using System.Runtime.CompilerServices;

namespace MiveRel.Pages
{
 public partial class RootPage : MasterDetailPage
 {
  /// <summary>
  /// Set from each constructor to this page's Navigation, so the most recently constructed RootPage
  /// wins.
  /// </summary>
  public static INavigation RootNavigation;
  private MenuPage _menuPage;
  /// <summary>
  /// Shared across instances: ReloadAfterLogin rebuilds its Menu.Menus and the timer refreshes its
  /// notification counter.
  /// </summary>
  public static MainViewModel MenuViewModel = new MainViewModel();
  Timer _timer;
  private bool isExit = false;
  public RootPage()
  {
   InitializeComponent();

   // Passed to the menu page as a callback; it returns true once the menu has been rebuilt.
   _menuPage = new MenuPage(() =>
   {
    return ReloadAfterLogin();
   });


   Master = _menuPage;

   // A blank placeholder detail, replaced when the first menu item is selected.
   Detail = new NavigationPage(new Page());

   _menuPage.Menus.ItemSelected += (sender, e) => NavigateTo(e.SelectedItem as MenuItemViewModel);
   RootNavigation = Navigation;

   CenterController.DeviceId = CommonHelper.GetIMEI();

   // The timer is created below but not started here; it starts only in ReloadAfterLogin, so no
   // polling happens before a login.
   ShowLoginDialog();

   _timer = new Timer(5000);
   _timer.Elapsed += _timer_Elapsed;

  }

  /// <summary>
  /// Takes a prebuilt menu list, shows the notification page as the first detail and starts polling
  /// at once, without a login dialog.
  /// </summary>
  public RootPage(List<MenuItemViewModel> menus)
  {
   InitializeComponent();


   _menuPage = new MenuPage(menus,() =>
   {
    return ReloadAfterLogin();
   });


   Master = _menuPage;

   Detail = new NavigationPage(new NotificationPage(() =>
   {
    return ReloadAfterLogin();
   }));

   _menuPage.Menus.ItemSelected += (sender, e) => NavigateTo(e.SelectedItem as MenuItemViewModel);
   RootNavigation = Navigation;

   CenterController.DeviceId = CommonHelper.GetIMEI();

   _timer = new Timer(5000);
   _timer.Elapsed += _timer_Elapsed;
   _timer.Start();
   
  }
  /// <summary>
  /// Elapsed runs on a thread-pool thread, so the counter load is marshalled to the UI thread.
  /// </summary>
  private void _timer_Elapsed(object sender, ElapsedEventArgs e)
  {
   Device.BeginInvokeOnMainThread(() => MenuViewModel.LoadNotificationCounter());
  }
  public void NavigateTo(MenuItemViewModel item)
  {
   Page page;
   // Each selection constructs a new page, discarding the previous detail's state; for example, id
   // 3 yields TrackingPage and an unmatched id such as 20 yields DefaultPage.
   switch (item.Id)
   {
    case 0:
     page = new HomePage();
     break;
    case 1:
     page = new QuickInputPage(null);
     break;
    case 2:
     page = new DeliveryPage(null);
     break;
    case 3:
     page = new TrackingPage();
     break;
    case 4:
     page = new SendMailerPage();
     break;
    case 5:
     page = new ReceiveMailerPage();
     break;
    case 6:
     page = new CurrentMailPage();
     break;
    case 7:
     page = new MailerManagementPage();
     break;
    case 8:
     page = new ImportPage();
     break;
    case 9:
     page = new DashboardPage();
     break;
    case 10:
     page = new QueryMailerPage();
     break;
    case 11:
     page = new ReportPage();
     break;
    case 12:
     page = new NotificationPage();
     break;
    case 13:
     page = new CashCODPage();
     break;
    case 14:
     page = new AdvancePaymentPage();
     break;
    case 15:
     page = new ApproveAP();
     break;
    case 16:
     page = new SuggestAdvancePaymentPage();
     break;
    case 17:
     page = new UserProfile();
     break;
    case 18:
     page = new DashboardReportPage();
     break;
    case 19:
     page = new DeliveryReturnPage();
     break;
    default:
     page = new DefaultPage();
     break;
   }

   // Set after the page is constructed but before it becomes the detail.
   CenterController.FunctionKey = item.FunctionKey;
   var navigationPage = new NavigationPage(page);

   Detail = navigationPage;

   // Closes the master menu after navigating.
   IsPresented = false;
  }
  protected override bool OnBackButtonPressed()
  {
   if (isExit)
   {
    isExit = false;
    return base.OnBackButtonPressed();
   }
   var currentPageTotal = Detail.Navigation.NavigationStack.Count();
   // More than one page means pushed pages exist, so the base handler pops one; at the root the
   // press is consumed and an exit prompt is shown instead.
   if (currentPageTotal > 1)
   {
    return base.OnBackButtonPressed();
   }
   ConfirmExit();
   return true;
  }
  /// <summary>
  /// async void so the synchronous back handler can fire it; the handler returns before the user
  /// answers.
  /// </summary>
  private async void ConfirmExit()
  {
   var ret = await DisplayAlert(GlobalParameter.NOTIFY_CAPTION_STRING, "Bạn có muốn thoát khỏi ứng dụng?", "Có", "Không");
   if (ret)
   {
    // Only Android closes the app through the IClosed dependency service; elsewhere a yes answer
    // does nothing.
    if (Device.OS == TargetPlatform.Android)
    {
     DependencyService.Get<IClosed>().CloseApp();
    }
   }
   
  }
  private async void ShowLoginDialog()
  {
   var nextPage = new LoginPage(() =>
   {
    return ReloadAfterLogin();
   });
   await Navigation.PushModalAsync(nextPage);
  }
  private bool ReloadAfterLogin()
  {
   
   // Clearing and reloading the full menu before filtering keeps repeated logins from carrying
   // over the previous user's entries.
   MenuViewModel.Menu.Menus.Clear();
   MenuViewModel.Menu.Load();
   var functionKeys = CenterController.UserLogin.UserRightList.Select(o => o.FunctionKey).ToList();
   // Keeps only items whose FunctionKey is among the user's rights; for example, with rights A and
   // B, an item keyed C is removed. ToList snapshots the matches so removal does not alter the
   // sequence being enumerated.
   var removeMenus = MenuViewModel.Menu.Menus.Where(o => !functionKeys.Contains(o.FunctionKey)).ToList();
   foreach (var item in removeMenus)
   {
    MenuViewModel.Menu.Menus.Remove(item);
   }
   if (MenuViewModel.Menu.Menus.Count > 0)
    _menuPage.Menus.SelectedItem = _menuPage.Menus.ItemsSource.Cast<MenuItemViewModel>().ToList()[0];

   App.MENUS = MenuViewModel.Menu.Menus.ToList();

   _timer.Start();
   return true;

  }
 }
}
