// Stand-in for TesseractOCR.Pix.Image: an image held as the encoded bytes it was loaded from.
using System;

namespace TesseractOCR.Pix
{
    public sealed class Image : IDisposable
    {
        internal byte[] Data { get; private set; }

        private Image(byte[] data)
        {
            Data = data;
        }

        public static Image LoadFromMemory(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                throw new ArgumentException("The image has no data.", nameof(bytes));
            return new Image((byte[])bytes.Clone());
        }

        public void Dispose()
        {
            Data = null;
        }
    }
}
