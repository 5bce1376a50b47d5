/*
 * Date-only filter control: reuses FDateTimePicker and returns the picked date with its time set
 * to midnight.
 */
using API.Models;
using Xamarin.Forms;

namespace MiveRel.FilterControls
{
    public class FDatePicker : FDateTimePicker
    {
        public override object GetValue()
        {
            return Date.Date;
        }
    }
}
