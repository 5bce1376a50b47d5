/*
 * Fetches districts from the controller using the adapter's Param and turns them into a name-to-ID
 * dictionary for a combo box, reporting failures through ErrorNotify instead of throwing.
 */
using API.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveRel.Portable.Commons;

namespace MiveRel.FilterControls.Adapters
{
	public class DistrictCBXServiceAdapter : ServiceAdapter
	{
		public override string Url
		{
			get
			{
				return GlobalParameter.GET_DISTRICT_URL;
			}
		}

		public async override Task<Dictionary<string, string>> LoadCBXDataAsync()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			try
			{
				// Any exception from the call, or from a null Data list in the loop, is caught
				// below and reported.
				DataResponse<List<DistrictCBX>> response = await App.Controller.LoadDistrictAsync(this.Param);
				if (!response.IsError)
				{
					foreach (DistrictCBX current in response.Data)
					{
						// Keys are display names, so a repeated name makes Add throw, and the
						// entries added before it are still returned.
						dictionary.Add(current.DistrictName, current.DistrictID);
					}
				}
				else
				{
					base.ErrorNotify(this, response.Message);
				}
			}
			catch (System.Exception ex)
			{
				base.ErrorNotify(this, ex.Message);
			}
			return dictionary;
		}
	}
}
