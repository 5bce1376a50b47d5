/*
 * Declares a view model deriving from BaseItemViewModel that adds no members.
 */
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable;
using MiveRel.Portable.Commons;

namespace MiveRel.ViewModels { 
    public class ReportMasterVM : BaseItemViewModel
    {
        public ReportMasterVM()
        {
        }
    }
}
