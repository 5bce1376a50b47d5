using System.Collections.Generic;
using System.Threading.Tasks;
using MiveRel.Commons;

namespace MiveRel.FilterControls
{
	/// <summary>
	/// Loads the options of a drop-down filter field (display name to id); Param is the parent
	/// field's value, if any.
	/// </summary>
	public abstract class ServiceAdapter : ErrorNotifyHandler
	{
		public string Param { get; set; }

		public abstract string Url { get; }

		public abstract Task<Dictionary<string, string>> LoadCBXDataAsync();
	}
}
