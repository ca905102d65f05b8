// Stand-in for the small Android and Java types that the app uses, plain: bundles, binders, URIs,
// settings actions, bitmaps, typefaces, attribute sets, the runtime's attributes and the calendar.
using System;

namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IBinder
    {
    }
}

namespace Android.Net
{
    public class Uri
    {
        private string _uri;

        public static Uri Parse(string uriString) => new Uri { _uri = uriString };

        public override string ToString()
        {
            return _uri;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        public enum Config
        {
            Rgb565 = 3
        }
    }

    public static class BitmapFactory
    {
        /// <summary>A bitmap when the bytes are a PNG image, else null.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return length > 8 && data[offset + 1] == 'P' && data[offset + 2] == 'N' && data[offset + 3] == 'G' ? new Bitmap() : null;
        }
    }

    public class Typeface
    {
    }

    public enum TypefaceStyle
    {
        Bold = 1
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Java.Util
{
    public class Calendar
    {
        public static Calendar Instance
        {
            get { return new Calendar(); }
        }

        public long TimeInMillis { get; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
