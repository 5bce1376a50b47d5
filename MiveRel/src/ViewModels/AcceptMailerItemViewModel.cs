/*
 * Pairs a MailerCurrentModel with a short selection flag for list binding; IsSelected goes through
 * the base SetProperty, while MailerCurrent is a plain auto-property.
 */
using API.Models;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class AcceptMailerItemViewModel : BaseItemViewModel
    {
        public MailerCurrentModel MailerCurrent { get; set; }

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
