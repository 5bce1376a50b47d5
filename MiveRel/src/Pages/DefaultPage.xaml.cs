/*
 * Plain page that only loads its XAML-defined layout.
 */
using Xamarin.Forms;

namespace MiveRel.Pages
{
	public partial class DefaultPage : ContentPage
	{
		public DefaultPage ()
		{
			InitializeComponent ();
		}
	}
}
