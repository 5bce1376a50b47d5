/*
 * Bundles a page with an image path so both can be passed together as one argument.
 */
using Xamarin.Forms;

namespace MiveRel
{
	public class NativeNavigationArgs 
	{
		public Page Page{get;private set;}

		public string imagePath{ get; set;}
	
		public NativeNavigationArgs(Page page, string imagepath)
		{
			Page = page;
			imagePath = imagepath;
		}
	}
}
