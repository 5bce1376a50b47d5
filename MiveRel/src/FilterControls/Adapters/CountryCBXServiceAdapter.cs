/*
 * Turns the server's country list into a name-to-id map for a drop-down. A failed reply or any
 * thrown exception is reported through ErrorNotify, and the map is still returned, possibly empty.
 */
using API.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveRel.Portable.Commons;

namespace MiveRel.FilterControls.Adapters
{
	/// <summary>
	/// Loads countries for the filter drop-down; errors are reported through ErrorNotify.
	/// </summary>
	public class CountryCBXServiceAdapter : ServiceAdapter
	{
		public override string Url
		{
			get
			{
				return GlobalParameter.GET_COUNTRY_URL;
			}
		}

		public async override Task<Dictionary<string, string>> LoadCBXDataAsync()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			try
			{
				DataResponse<List<CountryCBX>> response = await App.Controller.LoadCountryAsync();
				if (!response.IsError)
				{
					foreach (CountryCBX current in response.Data)
					{
						// A repeated country name throws here. The catch below reports it, and the
						// countries added before it stay in the map.
						dictionary.Add(current.CountryName, current.CountryID);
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
