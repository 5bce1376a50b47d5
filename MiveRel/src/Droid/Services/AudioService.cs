using Android.Content;
using Android.Media;
using MiveRel.Commons;
using MiveRel.Droid.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(AudioService))]
namespace MiveRel.Droid.Services
{
    /// <summary>
    /// Plays a sound shipped in the app's raw resources, named without its extension.
    /// </summary>
    public class AudioService : IAudio
    {
        public void PlayMp3File(string fileName)
        {
            Context context = Forms.Context;
            var player = MediaPlayer.Create(context, Android.Net.Uri.Parse("android.resource://" + context.PackageName + "/raw/" + fileName));
            player.Completion += (sender, e) => player.Release();
            player.Start();
        }
    }
}
