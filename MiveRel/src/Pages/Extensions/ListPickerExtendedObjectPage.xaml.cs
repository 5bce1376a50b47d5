/*
 * Page whose content comes entirely from its XAML.
 */
using Xamarin.Forms;

namespace MiveRel.Pages.Extensions
{
	public partial class ListPickerExtendedObjectPage : ContentPage
	{
		public ListPickerExtendedObjectPage()
		{
			InitializeComponent ();
		}
	}
}
