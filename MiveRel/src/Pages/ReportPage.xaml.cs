/*
 * Blank report page whose layout and content come entirely from its XAML, loaded in the
 * constructor.
 */
using API.Models;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public class ReportPage : ContentPage
    {
        public ReportPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent() => global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ReportPage));
    }
}
