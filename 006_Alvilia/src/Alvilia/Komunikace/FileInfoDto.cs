/*
 * Plain data holder describing one file by name, relative path, hash, size and URL.
 */
namespace Alvilia.Komunikace
{
    public class FileInfoDto
    {
        public string Name { get; set; }
        public string RelativePath { get; set; }
        public string Hash { get; set; }
        public long FileSize { get; set; }
        public string Url { get; set; }
    }
}
