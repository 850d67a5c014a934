using System.IO;

namespace Torravio.Framework;

/// <summary>Folders of the program on this machine.</summary>
public static class PathCore
{
    /// <summary>The program's cache folder, under the user's local application data.</summary>
    public static string CacheFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Torravio", "Cache");
}
