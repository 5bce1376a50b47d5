// The host's part of the start, what Android does on a phone: it starts MainActivity (the
// launcher activity) through the Android stand-in, prints the page on top and keeps the app running
// until its input closes. The first argument is the server's address (GlobalParameter.HOST).
using System;
using Android.App;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.Droid
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                GlobalParameter.HOST = args[0];
            }

            AndroidSystem.Start<MainActivity>();
            do
            {
                AndroidSystem.WaitIdle();
                Page top = Forms.TopPage;
                Console.WriteLine("Top page: " + top?.GetType().Name + " \"" + top?.Title + "\"");
            }
            while (Console.ReadLine() != null);
        }
    }
}
