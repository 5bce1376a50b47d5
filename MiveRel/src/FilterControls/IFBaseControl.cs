/*
 * Binds a filter control to a ConfigFilterDetailModel, exposes its View, and reads, writes and
 * validates an untyped value.
 */
using Xamarin.Forms;

using API.Models;
using MiveRel.Pages;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;

namespace MiveRel.FilterControls
{
    public interface IFBaseControl
    {
        ConfigFilterDetailModel DataContext { set; get; }
        View Instance { get; }
        object GetValue();
        void SetValue(object value);
        ValidateData Validate();
    }
}
