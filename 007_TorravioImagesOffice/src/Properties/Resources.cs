using System.Resources;

namespace Torravio.ImagesOffice.Properties
{
    /// <summary>
    /// The office icon resources. The art isn't in the files: the resource set is empty, so each
    /// name falls back to the default collections.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager("Torravio.ImagesOffice.Properties.Resources", typeof(Resources).Assembly);
    }
}
