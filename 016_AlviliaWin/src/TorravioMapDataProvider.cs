/*
 * Map tile provider that reuses the OpenStreetMap provider but fetches tiles from a tile server on
 * the local machine. Tiles are cached on disk under the user's local application data folder, with
 * a limit of CacheLimitMb. The constructor applies all three settings, so every new instance gets
 * them.
 */
using DevExpress.Map;
using DevExpress.XtraMap;
using System;
using System.IO;

namespace Alvilia.Win
{
    public class TorravioMapDataProvider : OpenStreetMapDataProvider
    {
        // URL prohlížeče map
        public const string TileServerUrl = "http://localhost:8080/styles/basic-preview/{3}/{1}/{2}.png";

        // Cesta k cache mapy
        public static readonly string CacheFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"Torravio", @"MapTileCache", "Torravio");

        // Velikost cache v MB
        public const int CacheLimitMb = 1024;

        public TorravioMapDataProvider()
        {
            TileUriTemplate = TileServerUrl; 

            CacheOptions.DiskFolder = CacheFolder;

            CacheOptions.DiskLimit = CacheLimitMb;
        }
    }
}
