using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace ActionRadar.UI.Views
{
    /// <summary>
    /// The app's text view, made from its layouts.
    /// </summary>
    public class MainTextView : TextView
    {
        public MainTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void MakeBold()
        {
            SetTypeface(null, TypefaceStyle.Bold);
        }
    }
}
