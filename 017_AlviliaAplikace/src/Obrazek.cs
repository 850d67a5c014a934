/*
 * Exposes a stored file as an image. The thumbnail is copied from the file once, at construction.
 * The full image bytes are fetched on every request by blocking on the file's asynchronous load.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class Obrazek : AXImage
    {
        private Soubor Soubor { get; set; }

        public Obrazek(Soubor soubor)
        {
            Soubor = soubor;
            ThumbnailData = soubor.Nahled;
        }

        public override IAXDataDescription Data => Soubor;

        public override byte[] GetImageData()
        {
            return Soubor.DejObrazek().GetAwaiter().GetResult();
        }
    }
}
