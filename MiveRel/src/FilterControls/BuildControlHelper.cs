/*
 * Builds an input control from a filter definition's ControlType string and sets that definition
 * as the control's DataContext. For combo boxes it also forwards their errors and selection
 * changes through this helper's own ErrorNotify and SelectionChanged.
 */
using API.Models;
using MiveRel.Commons;
using MiveRel.Pages;
using Xamarin.Forms;

namespace MiveRel.FilterControls
{
	public class BuildControlHelper : ErrorNotifyHandler
	{
		public delegate void SelectionChangedHandler(object sender, ConfigFilterDetailModel data);
		public event BuildControlHelper.SelectionChangedHandler SelectionChanged;
		/// <summary>
		/// The match is case-sensitive, so "date" or any unlisted type returns null and no
		/// DataContext is set.
		/// </summary>
		public IFBaseControl BuidControl(ConfigFilterDetailModel type, FilterPage pageContext = null)
		{
			IFBaseControl iFBaseControl;
			switch (type.ControlType)
			{
			case "DATE":
				iFBaseControl = new FDatePicker();
				break;
			case "DATETIME":
				iFBaseControl = new FDateTimePicker();
				break;
			case "STRING":
				iFBaseControl = new FEntry();
				break;
			case "INT":
				iFBaseControl = new FEntryInt();
				break;
			case "DECIMAL":
				iFBaseControl = new FEntryDecimal();
				break;
			case "CHECKBOX":
				iFBaseControl = new FCheckBox();
				break;
			case "CBX":
			{
				FCombox fCombox = new FCombox();
				// The combo box is wired only when a page is supplied; without one it gets no
				// page, error forwarding or selection forwarding.
				if (pageContext != null)
				{
					fCombox.PageContext = pageContext;
					fCombox.ProcessError += new FCombox.ProcessErrorHandler(delegate(object s, string e)
					{
						// Combo box errors reach subscribers of this helper, with the combo box as
						// sender.
						base.ErrorNotify(s, e);
					});
					fCombox.SelectionChangedCBX += new FCombox.SelectionChangedHandler(delegate(object cbx, ConfigFilterDetailModel data)
					{
						// Checked so that a selection change with no subscriber does nothing
						// rather than throwing.
						if (this.SelectionChanged != null)
						{
							this.SelectionChanged(cbx, data);
						}
					});
				}
				iFBaseControl = fCombox;
				break;
			}
			default:
				iFBaseControl = null;
				break;
			}
			if (iFBaseControl != null)
			{
				iFBaseControl.DataContext = type;
			}
			return iFBaseControl;
		}
	}
}
