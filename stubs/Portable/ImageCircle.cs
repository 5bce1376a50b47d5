// Stand-in for ImageCircle.Forms.Plugin (portable part): the round image view; headless, it is an
// Image. The Android renderer's Init is in stubs/Droid.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
