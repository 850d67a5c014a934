// Stand-in for Plugin.Media (camera and photo gallery): there is no camera or gallery here, so the default
// implementation reports none and returns no file, as when the user cancels; a host may put another
// implementation in CrossMedia.Current. Only the members the project calls.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public bool AllowCropping { get; set; }
    }

    /// <summary>A picked or taken photo, kept as a file.</summary>
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }

    public interface IMedia
    {
        Task<List<MediaFile>> PickPhotosAsync();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; set; } = new NoMedia();

        class NoMedia : IMedia
        {
            public Task<List<MediaFile>> PickPhotosAsync() => Task.FromResult<List<MediaFile>>(null);
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult<MediaFile>(null);
        }
    }
}
