/*
 * Plain data holder that pairs a date string with free-text notes.
 */
namespace MiveRel.ViewModels
{
    public class DeliveryDateInfoItem
    {
        public string Date { get; set; }
        public string Notes { get; set; }

        public DeliveryDateInfoItem()
        {

        }
    }
}
