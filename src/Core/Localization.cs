using ActionRadar.Core.Patterns;

namespace ActionRadar.Core.Localization
{
    /// <summary>
    /// Gives the texts of ResourceKeyNames to the views, as they are or lower-cased.
    /// </summary>
    public class Localization : LazyStatic<Localization>
    {
        public string Raw(string text)
        {
            return text;
        }

        public string Lower(string text)
        {
            return Raw(text).ToLower();
        }
    }
}
