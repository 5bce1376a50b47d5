/*
 * Code-behind for a master-detail page whose layout comes from its XAML through
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace MiveRel.Pages
{
	public partial class TrackingRootPage : MasterDetailPage
	{
		public TrackingRootPage()
		{
			InitializeComponent();
		}
	}
}
