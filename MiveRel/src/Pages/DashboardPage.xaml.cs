/*
 * Page whose binding context is reset to the logged-in user's dashboard link each time it appears.
 */
using MiveRel.ViewModels;
using MiveRel.Portable.Commons;
using Xamarin.Forms;
using API.Models;

namespace MiveRel.Pages
{
	public partial class DashboardPage : ContentPage
	{
		public DashboardPage ()
		{
			InitializeComponent ();
		}
		protected override void OnAppearing(){
			base.OnAppearing ();
			BindingContext = CenterController.UserLogin.DashBoardLink;
		}
	}
}
