// Stand-in for Universal Image Loader: DisplayImage downloads the picture off the UI thread and sets
// it on the view, or the configured fail image when the download fails; nothing is cached.
using System;
using System.Net.Http;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace UniversalImageLoader.Core
{
    public class DisplayImageOptions
    {
        internal int ImageOnFail;

        public class Builder
        {
            private readonly DisplayImageOptions _options = new DisplayImageOptions();

            /// <summary>
            /// The flag is ignored and nothing is cached, unlike Universal Image Loader, which
            /// keeps images on disk when asked to.
            /// </summary>
            public Builder CacheOnDisk(bool cacheOnDisk) => this;

            public Builder ShowImageOnFail(int imageRes)
            {
                _options.ImageOnFail = imageRes;
                return this;
            }

            public Builder BitmapConfig(Bitmap.Config bitmapConfig) => this;

            public DisplayImageOptions Build() => _options;
        }
    }

    public class ImageLoaderConfiguration
    {
        internal DisplayImageOptions Options;

        public class Builder
        {
            private readonly ImageLoaderConfiguration _configuration = new ImageLoaderConfiguration();

            public Builder(Context context)
            {
            }

            public Builder DefaultDisplayImageOptions(DisplayImageOptions options)
            {
                _configuration.Options = options;
                return this;
            }

            /// <summary>
            /// Disk cache limits are ignored here, since this stub keeps no disk cache.
            /// </summary>
            public Builder DiskCacheExtraOptions(int maxImageWidthForDiskCache, int maxImageHeightForDiskCache, object processorForDiskCache) => this;

            public Builder DiskCacheFileCount(int maxFileCount) => this;

            public ImageLoaderConfiguration Build() => _configuration;
        }
    }

    public class ImageLoader
    {
        private static readonly HttpClient _client = new HttpClient();
        private ImageLoaderConfiguration _configuration;

        public static ImageLoader Instance { get; } = new ImageLoader();

        /// <summary>The first configuration stays; later calls change nothing.</summary>
        public void Init(ImageLoaderConfiguration configuration)
        {
            _configuration = _configuration ?? configuration;
        }

        public void DisplayImage(string uri, ImageView imageView)
        {
            if (_configuration == null)
            {
                throw new InvalidOperationException("ImageLoader must be initialised with a configuration before use");
            }
            load(uri, imageView);
        }

        private async void load(string uri, ImageView imageView)
        {
            Bitmap bitmap = null;
            try
            {
                byte[] data = await _client.GetByteArrayAsync(uri);
                bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);
            }
            catch (Exception)
            {
                // A failed download shows the fail image.
            }
            if (bitmap != null)
            {
                imageView.SetImageBitmap(bitmap);
            }
            else
            {
                imageView.SetImageResource(_configuration.Options.ImageOnFail);
            }
        }
    }
}
