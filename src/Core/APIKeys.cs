using ActionRadar.Core.Patterns;

namespace ActionRadar.Core.Security
{
    /// <summary>
    /// The key that each app sends to the API.
    /// </summary>
    public class APIKeys : LazyStatic<APIKeys>
    {
        public readonly string Android = "ar-android-7c41d0b29e";
    }
}
