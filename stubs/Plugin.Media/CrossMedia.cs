// Stand-in for Xam.Plugin.Media: this machine has no camera, and the photo gallery is the folder
// named by the environment variable MEDIA_GALLERY, whose newest file is the picked photo.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        /// <summary>
        /// With no camera no photo is taken, as when the user cancels.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult<MediaFile>(null);
        }

        /// <summary>
        /// The newest file in the gallery folder, or null (cancelled) when there is none. The
        /// picture is handed on as it is, not scaled to MaxWidthHeight.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var gallery = Environment.GetEnvironmentVariable("MEDIA_GALLERY");
            var newest = string.IsNullOrEmpty(gallery) || !Directory.Exists(gallery)
                ? null
                : new DirectoryInfo(gallery).GetFiles().OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
            return Task.FromResult(newest == null ? null : new MediaFile(newest.FullName));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
        public int MaxWidthHeight { get; set; }
    }

    public class PickMediaOptions
    {
        public int MaxWidthHeight { get; set; }
    }

    public class MediaFile : IDisposable
    {
        private readonly string _path;

        public MediaFile(string path)
        {
            _path = path;
        }

        public Stream GetStream()
        {
            return File.OpenRead(_path);
        }

        public void Dispose()
        {
        }
    }
}
