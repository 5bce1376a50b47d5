/*
 * Ties a filter control to its FilterPage and loads reference data asynchronously by string.
 */
using System.Threading.Tasks;

using MiveRel.Commons;
using MiveRel.Pages;

using API.Models;

namespace MiveRel.FilterControls
{
    public interface IFBaseComboboxControl
    {
        FilterPage PageContext { set; get; }
        Task LoadReferenceSourceAsync(string param);
    }
}
