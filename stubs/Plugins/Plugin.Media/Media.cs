// Stand-in for Plugin.Media (CrossMedia.Current, MediaFile and the pick/take options). Written from the
// app's callers (PostAddPageViewModel, WallImageAddPageViewModel, MediaFileToImageSourceConverter), not
// from the library's source. The "device" answers from settings: the photo that the user picks or takes
// is the file named by FENNORIX_PHOTO (CrossMedia.PhotoPath), else a small PNG written here. Each answer
// is a fresh copy in the device's folder (FENNORIX_DEVICE_DIR, else the temp folder's "fennorix-device"),
// under media/, as the app deletes the files it is given.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        /// <summary>The photo the user picks or takes; null or empty: a small PNG.</summary>
        public static string PhotoPath = Environment.GetEnvironmentVariable("FENNORIX_PHOTO");
        /// <summary>False: the user cancels the picker or the camera, which then answer null.</summary>
        public static bool UserChoosesPhoto = Environment.GetEnvironmentVariable("FENNORIX_PHOTO_CANCEL") == null;

        public static MediaImplementation Current { get; set; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        static readonly byte[] smallPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEUlEQVR4nGM44OAARAxg8gAAIw4FASMu4KkAAAAASUVORK5CYII=");
        static string Root => Path.Combine(Xamarin.Essentials.FileSystem.DeviceDirectory, "media");

        public bool IsCameraAvailable { get; set; } = true;
        public bool IsTakePhotoSupported { get; set; } = true;
        public bool IsPickPhotoSupported { get; set; } = true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) =>
            Task.FromResult(Answer("Pictures", Guid.NewGuid().ToString("N") + Extension()));

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) =>
            Task.FromResult(Answer(options?.Directory ?? "", string.IsNullOrEmpty(options?.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : options.Name));

        static string Extension()
        {
            var ext = string.IsNullOrEmpty(CrossMedia.PhotoPath) ? "" : Path.GetExtension(CrossMedia.PhotoPath);
            return string.IsNullOrEmpty(ext) ? ".png" : ext;
        }

        /// <summary>Copies the device's photo to dir/name (name_1, name_2… when taken) and hands it back.</summary>
        static MediaFile Answer(string directory, string name)
        {
            if (!CrossMedia.UserChoosesPhoto)
                return null;
            var dir = Path.Combine(Root, directory);
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            for (int i = 1; File.Exists(path); i++)
                path = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + "_" + i + Path.GetExtension(name));
            if (string.IsNullOrEmpty(CrossMedia.PhotoPath))
                File.WriteAllBytes(path, smallPng);
            else
                File.Copy(CrossMedia.PhotoPath, path);
            return new MediaFile(path);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        /// <summary>A new read stream over the file each time.</summary>
        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }

    public enum MediaPickerModalPresentationStyle { FullScreen }

    public enum CameraDevice { Rear }

    public enum PhotoSize { MaxWidthHeight }

    public class PickMediaOptions
    {
        public MediaPickerModalPresentationStyle ModalPresentationStyle { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public string Name { get; set; }
        public string Directory { get; set; }
        public int? MaxWidthHeight { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public bool SaveMetaData { get; set; } = true;
        public bool SaveToAlbum { get; set; }
    }
}
