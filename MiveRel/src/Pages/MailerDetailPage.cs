/*
 * Content page whose only code loads its XAML-defined layout through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public partial class MailerDetailPage : ContentPage
    {
        public MailerDetailPage()
        {
            InitializeComponent();
        }
    }
}
