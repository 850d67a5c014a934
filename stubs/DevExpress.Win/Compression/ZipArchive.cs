// Stand-in for DevExpress.Compression.ZipArchive (DevExpress isn't served): reads a zip file through
// System.IO.Compression and extracts its entries into a folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DevExpress.Compression
{
    public enum AllowFileOverwriteMode { Custom, Allow, Forbidden }

    public class ZipArchiveOptionsBehavior
    {
        public AllowFileOverwriteMode AllowFileOverwrite { get; set; } = AllowFileOverwriteMode.Custom;
    }

    public class ZipArchive : IEnumerable<ZipItem>, IDisposable
    {
        private readonly System.IO.Compression.ZipArchive archive;
        private readonly List<ZipItem> items;

        private ZipArchive(Stream stream)
        {
            archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read);
            items = archive.Entries.Select(e => new ZipItem(this, e)).ToList();
        }

        public ZipArchiveOptionsBehavior OptionsBehavior { get; } = new ZipArchiveOptionsBehavior();

        public static ZipArchive Read(string fileName) => new ZipArchive(File.OpenRead(fileName));

        public static ZipArchive Read(Stream stream) => new ZipArchive(stream);

        public IEnumerator<ZipItem> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        public void Dispose() => archive.Dispose();
    }

    public class ZipItem
    {
        private readonly ZipArchive owner;
        private readonly System.IO.Compression.ZipArchiveEntry entry;

        internal ZipItem(ZipArchive owner, System.IO.Compression.ZipArchiveEntry entry)
        {
            this.owner = owner;
            this.entry = entry;
        }

        public string Name => entry.FullName;


        public Stream Open() => entry.Open();

        /// <summary>Writes the entry under its name into the folder (an existing file is replaced only when allowed).</summary>
        public void Extract(string path)
        {
            string target = Path.Combine(path, entry.FullName);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (entry.FullName.EndsWith("/")) return;
            // Under Custom an existing file is skipped without raising any event, whereas
            // DevExpress raises AllowFileOverwrite to let the code decide.
            if (File.Exists(target) && owner.OptionsBehavior.AllowFileOverwrite != AllowFileOverwriteMode.Allow) return;
            using (var src = entry.Open())
            using (var dst = File.Create(target)) src.CopyTo(dst);
        }
    }
}
