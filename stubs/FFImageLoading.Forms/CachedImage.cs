// Stand-in for FFImageLoading.Forms' CachedImage: an Image with the loading options the XAML sets.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder { get; set; }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ErrorPlaceholder { get; set; }

        public bool DownsampleToViewSize { get; set; }
        public TimeSpan CacheDuration { get; set; }
        public int RetryCount { get; set; }
        public int RetryDelay { get; set; }
        public bool TransparencyEnabled { get; set; }
        public bool FadeAnimationEnabled { get; set; }
    }
}
