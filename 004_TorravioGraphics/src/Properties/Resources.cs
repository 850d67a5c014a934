using System.Drawing;
using System.Resources;

namespace Torravio.Graphics.Properties
{
    /// <summary>
    /// The icon resources of this library. The art isn't in the files: the resource set is empty, so
    /// every name falls back to Question_16x16, which is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;
        private static Bitmap question;

        internal static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager("Torravio.Graphics.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap Question_16x16 => question ??= new Bitmap(16, 16);
    }
}
