using Android.App;
using MiveRel.Commons;
using MiveRel.Droid.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(CloseService))]
namespace MiveRel.Droid.Services
{
    /// <summary>
    /// Closes the app by finishing its activity.
    /// </summary>
    public class CloseService : IClosed
    {
        public void CloseApp()
        {
            ((Activity)Forms.Context).Finish();
        }
    }
}
