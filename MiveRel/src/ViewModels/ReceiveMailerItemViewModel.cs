/*
 * Item view model that wraps one ReceiveMTModel with a selection flag that notifies bound views
 * and a plain selectable flag.
 */
using API.Models;
using System;

namespace MiveRel.ViewModels
{
    public class ReceiveMailerItemViewModel : BaseItemViewModel
    {
        #region Properties

        public ReceiveMTModel ReceiveMailer { get; set; }

        private Int16 _isSelected;
        public Int16 IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool IsSelectable { get; set; }
        #endregion
    }
}
