/*
 * Lets the user pick a file and import it, with the work done by an ImportViewModel created here
 * and set as the binding context. Browse pushes a file picker whose selected path goes into the
 * view model's FilePath, and Import then calls the view model's Import.
 */
using MiveRel.Commons;
using MiveRel.Pages.Extensions;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.Pages
{
    public partial class ImportPage : ContentPage
    {
        private ImportViewModel _viewModel = new ImportViewModel();

        public ImportPage()
        {
            InitializeComponent();
            // Errors the view model raises while processing data are shown as an error message on
            // this page.
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            BindingContext = _viewModel;
        }

        void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        private void BrowseClicked(object sender, System.EventArgs args)
        {
            var picker = new FilePickerPage();
            picker.FileSelected += picker_FileSelected;
            Navigation.PushAsync(picker);
        }

        void picker_FileSelected(object sender, string path)
        {
            _viewModel.FilePath = path;
        }

        private void ImportClicked(object sender, System.EventArgs args)
        {
            _viewModel.Import();
        }
    }
}
