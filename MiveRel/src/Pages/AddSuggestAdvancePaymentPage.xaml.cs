/*
 * Page where the user enters an advance-payment amount and content and picks a reason from a list
 * before submitting to the view model. On first appearance it asks the view model to load the
 * reason types. Tapping the reason row pushes a list picker page, and the picked item is written
 * back into the view model. Saving validates the inputs and then calls the view model's create
 * method. The view model's notify event closes the page, and its error event shows a message.
 */
using System;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiveRel.Commons;

namespace MiveRel.Pages
{
    public partial class AddSuggestAdvancePaymentPage : ContentPage
    {
        #region EventHanlder

        public event CompletedDelegate CompletedSelected;
        public delegate void CompletedDelegate(Object sender, AddSuggestAdvancePaymentViewModel data);

        #endregion

        #region Fields

        /// <summary>
        /// The only view model for this page. It is bound as BindingContext, and all picker and
        /// save steps read or write it.
        /// </summary>
        private AddSuggestAdvancePaymentViewModel _viewModel = new AddSuggestAdvancePaymentViewModel();
        /// <summary>
        /// Blocks a second picker push while one is already open. It is cleared in OnAppearing,
        /// which runs again when the picker page is popped.
        /// </summary>
        private bool _isExpandList = false;

        #endregion

        #region Constructor

        public AddSuggestAdvancePaymentPage()
        {
            InitializeComponent();

            _viewModel.ProcessDataError += _viewModel_ProcessDataError;
            _viewModel.ProcessDataNotify += _viewModel_ProcessDataNotify;
            BindingContext = _viewModel;
        }

        #endregion

        #region ProtectedProcesses

        /// <summary>
        /// Any notify from the view model pops this page. The message text is ignored.
        /// </summary>
        private async void _viewModel_ProcessDataNotify(object sender, string message)
        {
            await Navigation.PopAsync();
        }

        private void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Keeps the reason types from loading again each time the page reappears, for example
            // after returning from the picker.
            if (!_viewModel.IsLoaded)
            {
                await _viewModel.LoadPRTypeService();
            }

            _isExpandList = false;
        }

        #endregion

        #region Events

        private void PRTypeIDServiceStackLayout_Tapped(object sender, EventArgs e)
        {
            ExpandedList(ExtendedList.PRTYPES);
        }

        private async void ExpandedList(ExtendedList listType)
        {
            // Repeated taps before navigation finishes return here, so only one picker page is
            // pushed.
            if (_isExpandList)
                return;

            _isExpandList = true;
            var data = _viewModel.GetDataExtendedList(listType);
            var extendedPage = new Extensions.ListPickerExtendedPage(data.Type, data.Data,listType);
            extendedPage.ItemSelected += extendedPage_ItemSelected;
            await Navigation.PushAsync(extendedPage, false);
        }

        /// <summary>
        /// The type argument tells the view model which field the picked string belongs to.
        /// </summary>
        private void extendedPage_ItemSelected(object sender, string itemSelected, ExtendedList type)
        {
            _viewModel.UpdateDataFromExtendedList(itemSelected, type);
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            try
            {
                string declareValue = DeclareValueTextBox.Text;
                // The text is trimmed, so content made only of spaces counts as empty and is
                // rejected below.
                string content = (ContentTextBox.Text ?? string.Empty).Trim();

                if(String.IsNullOrEmpty(declareValue))
                {
                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng nhập số tiền ứng!", this);
                    return;
                }

                // Text that is not a number makes Parse throw. The catch below then shows the
                // exception message.
                decimal inputValue = decimal.Parse(declareValue);
                // Zero and negative amounts are rejected, so "0" or "-5" shows the same message as
                // an empty field.
                if(inputValue <= (decimal) 0)
                {
                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng nhập số tiền ứng!", this);
                    return;
                }

                if(String.IsNullOrEmpty(content))
                {
                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng nhập nội dung!", this);
                    return;
                }

                // A reason must be picked through the list picker before the amount and content
                // are copied to the view model.
                if (!string.IsNullOrEmpty(_viewModel.PRTypeID))
                {
                    _viewModel.TotalAmt = inputValue;
                    _viewModel.Description = content;
                    _viewModel.CreateSuggestAdvancePayment();
                }
                else
                {
                    CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, "Vui lòng chọn lý do!", this);
                }
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }
        }
        #endregion
    }
}
