// Stand-in for Android.Graphics.Bitmap: an image held as its file's bytes. There is no codec
// here, so Compress writes those bytes as they are, whatever format is asked for.
using System;
using System.IO;

namespace Android.Graphics
{
    public class Bitmap : IDisposable
    {
        private byte[] _data;

        internal Bitmap(byte[] data)
        {
            _data = data;
        }

        public enum CompressFormat
        {
            Jpeg,
            Png
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (_data == null)
                throw new InvalidOperationException("The bitmap has been recycled.");
            stream.Write(_data, 0, _data.Length);
            return true;
        }

        public void Dispose()
        {
            _data = null;
        }
    }
}
