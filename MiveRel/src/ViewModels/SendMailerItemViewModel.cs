/*
 * Wraps one SendMTModel record for a list row, with a selection flag that raises change
 * notification through SetProperty.
 */
using API.Models;

namespace MiveRel.ViewModels
{
    public class SendMailerItemViewModel : BaseItemViewModel
    {
        public SendMTModel SendMailer { get; set; }

        private short _isSelected;
        public short IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SetProperty(ref _isSelected, value);
            }
        }
    }
}
