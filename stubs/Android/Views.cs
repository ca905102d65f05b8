// Stand-in for Android.Views and Android.Widget: the views, adapter and popup menu that the app
// uses, plain; each view prints itself for the Device's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Views
{
    public class View
    {
        internal readonly Context Context;

        /// <summary>
        /// attrs is ignored in this stub, unlike Android, which reads the view's XML attributes
        /// from it.
        /// </summary>
        public View(Context context, IAttributeSet attrs) => Context = context;

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public event EventHandler Click;

        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        public T FindViewById<T>(int id) where T : View => (T)All().FirstOrDefault(v => v.Id == id);

        internal virtual IEnumerable<View> All() => new[] { this };

        internal virtual string Describe() => "";

        internal virtual void Render(StringBuilder s, string indent)
        {
            if (Id != 0)
            {
                s.Append(indent).Append(Context.Device.NameOf(Id)).Append(Describe());
                s.Append(Visibility == ViewStates.Visible ? "\n" : " " + Visibility.ToString().ToLowerInvariant() + "\n");
            }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void AddView(View child) => _children.Add(child);

        internal override IEnumerable<View> All() => base.All().Concat(_children.SelectMany(c => c.All()));

        internal override void Render(StringBuilder s, string indent)
        {
            base.Render(s, indent);
            _children.ForEach(c => c.Render(s, Id == 0 ? indent : indent + "  "));
        }
    }

    public class LayoutInflater
    {
        private readonly Context _context;

        internal LayoutInflater(Context context) => _context = context;

        /// <summary>
        /// root and attachToRoot are ignored, so the view is never added to root, unlike Android,
        /// which attaches it when attachToRoot is true.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => _context.Device.Inflate(resource, _context);
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
    }

    public interface IMenuItem
    {
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum SoftInput
    {
        AdjustResize = 16
    }
}

namespace Android.Widget
{
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class TextView : View
    {
        private bool _bold;

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Text { get; set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style) => _bold = style == TypefaceStyle.Bold;

        internal override string Describe() => " \"" + Text + "\"" + (_bold ? " bold" : "");
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        internal string Image;

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetImageResource(int resId) => Image = Context.Device.NameOf(resId);

        /// <summary>
        /// The bitmap itself is ignored here, unlike Android, which draws it.
        /// </summary>
        public void SetImageBitmap(Bitmap bm) => Image = "photo";

        internal override string Describe() => Image == null ? "" : " image=" + Image;
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class ItemClickEventArgs : EventArgs
        {
            public int Position { get; internal set; }
        }
    }

    /// <summary>Asks its adapter for every row when the adapter is set.</summary>
    public class ListView : AdapterView
    {
        private BaseAdapter _adapter;
        private List<View> _rows = new List<View>();

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public BaseAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                // Every row is built once, with a null convertView, when the adapter is set. A
                // null adapter throws here, unlike Android, which accepts null, and later changes
                // to the adapter's data never reach the rows.
                _rows = Enumerable.Range(0, value.Count).Select(i => value.GetView(i, null, this)).ToList();
            }
        }

        internal void ClickItem(int position)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs { Position = position });
        }

        internal override void Render(StringBuilder s, string indent)
        {
            base.Render(s, indent);
            for (int i = 0; i < _rows.Count; i++)
            {
                s.Append(indent).Append("  row ").Append(i).Append(":\n");
                _rows[i].Render(s, indent + "    ");
            }
        }
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public class PopupMenu : IMenu
    {
        private readonly Activity _activity;
        private readonly List<IMenuItem> _items = new List<IMenuItem>();

        /// <summary>
        /// The context is cast to Activity, so any other context throws here, unlike Android, which
        /// accepts any Context.
        /// </summary>
        public PopupMenu(Context context, View anchor) => _activity = (Activity)context;

        public IMenu Menu => this;

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public IMenuItem Add(string title)
        {
            _items.Add(new MenuItem { Title = title });
            return _items.Last();
        }

        public void Show() => _activity.Popup = this;

        internal void Pick(string title)
        {
            _activity.Popup = null;
            IMenuItem item = _items.FirstOrDefault(i => i.ToString() == title) ?? throw new ArgumentException("no menu item " + title);
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs { Item = item });
        }

        public override string ToString() => string.Join(" | ", _items);

        public class MenuItemClickEventArgs : EventArgs
        {
            public IMenuItem Item { get; internal set; }
        }

        private class MenuItem : IMenuItem
        {
            public string Title;

            public override string ToString() => Title;
        }
    }
}
