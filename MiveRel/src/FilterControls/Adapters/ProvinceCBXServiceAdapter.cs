/*
 * Fetches provinces from the controller using the adapter's Param and builds a name-to-ID
 * dictionary for a combo box, reporting errors through ErrorNotify rather than throwing.
 */
using API.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveRel.Portable.Commons;

namespace MiveRel.FilterControls.Adapters
{
	public class ProvinceCBXServiceAdapter : ServiceAdapter
	{
		public override string Url
		{
			get
			{
				return GlobalParameter.GET_PROVINCE_URL;
			}
		}

		public async override Task<Dictionary<string, string>> LoadCBXDataAsync()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			try
			{
				// An error response, or an exception thrown by the call or loop, leads to
				// ErrorNotify instead of a throw.
				DataResponse<List<ProvinceCBX>> response = await App.Controller.LoadProvinceAsync(this.Param);
				if (!response.IsError)
				{
					foreach (ProvinceCBX current in response.Data)
					{
						// Keys are province names, so a duplicate name throws here and the partly
						// filled dictionary is returned.
						dictionary.Add(current.ProvinceName, current.ProvinceID);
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
