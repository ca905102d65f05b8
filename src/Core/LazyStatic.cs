using System;

namespace ActionRadar.Core.Patterns
{
    /// <summary>
    /// Lazy singleton: T.Static and LazyStatic&lt;T&gt;.Static are the one instance of T, made on first
    /// use.
    /// </summary>
    public class LazyStatic<T> where T : new()
    {
        private static readonly Lazy<T> _static = new Lazy<T>(() => new T());

        public static T Static
        {
            get { return _static.Value; }
        }
    }
}
