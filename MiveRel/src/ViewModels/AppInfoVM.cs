/*
 * Holds a device ID and an avatar string.
 */
namespace MiveRel.ViewModels
{
	public class AppInfoVM
	{
		public string DeviceID { get; set; }
		public string Avatar { get; set; }
	}
}
