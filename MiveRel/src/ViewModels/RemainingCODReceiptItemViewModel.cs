/*
 * Pairs a MailerCODDelivery record with a short-typed IsSelected value whose setter raises a
 * property change through SetProperty.
 */
using API.Models;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class RemainingCODReceiptItemViewModel : BaseItemViewModel
    {
        public MailerCODDelivery Mailer { get; set; }
        short _isSelected;

        public short IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
