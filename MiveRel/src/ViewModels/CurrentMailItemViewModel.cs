using API.Models;
using System;

namespace MiveRel.ViewModels
{
    /// <summary>
    /// A row of the parcel lists of CurrentMailPage and QuickInputPage.
    /// </summary>
    public class CurrentMailItemViewModel : BaseItemViewModel
    {
        #region Properties

        public MailerCurrentModel CurrentMailer { get; set; }

        private Int16 _isSelected;
        /// <summary>
        /// 1 when the row is selected, else 0.
        /// </summary>
        public Int16 IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
        #endregion
    }
}
