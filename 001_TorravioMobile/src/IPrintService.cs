/*
 * Prints an image stream or a named PDF stream with an optional label flag, each call returning a
 * bool.
 */
using System.IO;

namespace Torravio.Mobile
{
    public interface IPrintService
    {
        bool PrintImage(Stream img);
        bool PrintPdfFile(Stream file, string fileName, bool label = false);
    }
}
