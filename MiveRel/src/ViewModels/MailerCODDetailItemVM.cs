/*
 * Wraps a MailerCODDetailModel with a short selection flag whose changes are raised through
 * SetProperty for binding.
 */
using MiveRel.Portable.Commons;
using API.Models;

namespace MiveRel.ViewModels
{
    public class MailerCODDetailItemVM : BaseItemViewModel
    {
        public MailerCODDetailModel MCODDetail { get; set; }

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
