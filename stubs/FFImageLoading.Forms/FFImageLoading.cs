// Stand-in for the FFImageLoading image library (ImageService, Configuration, CachedImage and its
// events). Written from the app's callers, not from the library's source. CachedImage shows its Source
// as a Xamarin.Forms Image does; it also reads the source's bytes (over the HttpClient the app hands to
// ImageService.Initialize) and reports DownloadStarted, Success with the image's real pixel size, or Error.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Config;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public Configuration Config { get; private set; } = new Configuration();

        public void Initialize(Configuration configuration) => Config = configuration ?? new Configuration();
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        /// <summary>The client every download uses; a plain one when none is given.</summary>
        public HttpClient HttpClient { get; set; }
    }
}

namespace FFImageLoading.Work
{
    public class ImageInformation
    {
        public int OriginalWidth { get; internal set; }
        public int OriginalHeight { get; internal set; }

        /// <summary>Reads the pixel size from a PNG, GIF or JPEG header.</summary>
        internal static ImageInformation Read(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] b = ms.ToArray();
            int Be16(int i) => (b[i] << 8) | b[i + 1];
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return new ImageInformation { OriginalWidth = (Be16(16) << 16) | Be16(18), OriginalHeight = (Be16(20) << 16) | Be16(22) };
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
                return new ImageInformation { OriginalWidth = b[6] | (b[7] << 8), OriginalHeight = b[8] | (b[9] << 8) };
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                for (int i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    byte marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new ImageInformation { OriginalHeight = Be16(i + 5), OriginalWidth = Be16(i + 7) };
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) || marker == 0xFF) { i += marker == 0xFF ? 1 : 2; continue; }
                    i += 2 + Be16(i + 2);
                }
            }
            throw new InvalidDataException("Not a PNG, GIF or JPEG image.");
        }
    }
}

namespace FFImageLoading.Transformations
{
    /// <summary>Base of the image transformations; the app names this namespace but applies none.</summary>
    public abstract class TransformationBase
    {
    }
}

namespace FFImageLoading.Forms
{
    public static class CachedImageEvents
    {
        public class SuccessEventArgs : EventArgs
        {
            public SuccessEventArgs(ImageInformation imageInformation) { ImageInformation = imageInformation; }
            public ImageInformation ImageInformation { get; }
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(Exception exception) { Exception = exception; }
            public Exception Exception { get; }
        }

        public class DownloadStartedEventArgs : EventArgs
        {
            public DownloadStartedEventArgs(Uri uri) { Uri = uri; }
            public Uri Uri { get; }
        }

        /// <summary>
        /// The library's CachedImage raises Finish and FileWriteFinished events with these
        /// arguments; this stub's CachedImage declares no such events, so they never fire.
        /// </summary>
        public class FinishEventArgs : EventArgs
        {
        }

        public class FileWriteFinishedEventArgs : EventArgs
        {
        }
    }

    public class CachedImage : Image
    {
        static readonly HttpClient DefaultClient = new HttpClient();

        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        /// <summary>
        /// In this stub DownsampleToViewSize, DownsampleHeight and LoadingPlaceholder are only
        /// stored; the library shows the placeholder while loading and decodes the image at the
        /// reduced size.
        /// </summary>
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty DownsampleHeightProperty =
            BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);

        public ImageSource LoadingPlaceholder
        {
            get => (ImageSource)GetValue(LoadingPlaceholderProperty);
            set => SetValue(LoadingPlaceholderProperty, value);
        }

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        public double DownsampleHeight
        {
            get => (double)GetValue(DownsampleHeightProperty);
            set => SetValue(DownsampleHeightProperty, value);
        }

        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;
        public event EventHandler<CachedImageEvents.ErrorEventArgs> Error;
        public event EventHandler<CachedImageEvents.DownloadStartedEventArgs> DownloadStarted;

        int _load;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName)
                Load(Source);
        }

        /// <summary>
        /// In this stub every source change reads the image again, whereas the library serves
        /// repeat loads from its memory and disk caches.
        /// </summary>
        async void Load(ImageSource source)
        {
            int load = ++_load;
            var context = SynchronizationContext.Current;
            void Raise(Action raise)
            {
                if (load != _load) return;
                if (context == null) raise(); else context.Post(_ => raise(), null);
            }
            try
            {
                Stream stream;
                if (source is UriImageSource uri)
                {
                    Raise(() => DownloadStarted?.Invoke(this, new CachedImageEvents.DownloadStartedEventArgs(uri.Uri)));
                    var client = ImageService.Instance.Config.HttpClient ?? DefaultClient;
                    stream = new MemoryStream(await client.GetByteArrayAsync(uri.Uri).ConfigureAwait(false));
                }
                else if (source is StreamImageSource streamSource)
                    stream = await streamSource.Stream(CancellationToken.None).ConfigureAwait(false);
                else if (source is FileImageSource file && File.Exists(file.File))
                    stream = File.OpenRead(file.File);
                else
                    return; // nothing, or a named image of the phone's own resources: nothing to read here
                ImageInformation info;
                using (stream)
                    info = ImageInformation.Read(stream);
                Raise(() => Success?.Invoke(this, new CachedImageEvents.SuccessEventArgs(info)));
            }
            catch (Exception ex)
            {
                Raise(() => Error?.Invoke(this, new CachedImageEvents.ErrorEventArgs(ex)));
            }
        }
    }
}
