// Stand-in for Android.Media.MediaPlayer and Android.Net.Uri: a sound played is printed by name
// ("[sound] notification") and kept in AndroidSystem.Sounds; it completes at once.
using System;
using Android.App;
using Android.Content;

namespace Android.Net
{
    public class Uri
    {
        private readonly string _uri;

        private Uri(string uri)
        {
            _uri = uri;
        }

        public string LastPathSegment
        {
            get { return _uri.Substring(_uri.LastIndexOf('/') + 1); }
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _uri;
        }
    }
}

namespace Android.Media
{
    public class MediaPlayer
    {
        private readonly Android.Net.Uri _uri;
        private bool _released;

        private MediaPlayer(Android.Net.Uri uri)
        {
            _uri = uri;
        }

        public event EventHandler Completion;

        public static MediaPlayer Create(Context context, Android.Net.Uri uri)
        {
            return new MediaPlayer(uri);
        }

        /// <summary>
        /// Plays the sound; Completion follows on the main thread.
        /// </summary>
        public void Start()
        {
            if (_released)
                throw new InvalidOperationException("The player has been released.");
            AndroidSystem.Sounds.Enqueue(_uri.LastPathSegment);
            Console.WriteLine("[sound] " + _uri.LastPathSegment);
            AndroidSystem.Post(() => Completion?.Invoke(this, EventArgs.Empty));
        }

        public void Release()
        {
            _released = true;
        }
    }
}
