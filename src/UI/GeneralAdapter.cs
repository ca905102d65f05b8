using System.Collections.Generic;
using ActionRadar.Core.Abstracts;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace ActionRadar.UI.Adapters
{
    /// <summary>
    /// List adapter over API models: a subclass makes the row view, finds its views in a holder and
    /// fills the holder from items[itemPosition].
    /// </summary>
    public abstract class GeneralAdapter : BaseAdapter
    {
        protected Context context;
        protected List<APIModel> items;
        protected ViewGroup _parentView;
        protected View _convertView;
        protected int itemPosition;

        protected Activity activity
        {
            get { return context as Activity; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            itemPosition = position;
            _parentView = parent;
            _convertView = convertView ?? createView();
            populateHolder(setupView());
            return _convertView;
        }

        protected abstract View createView();

        protected abstract GeneralViewHolder setupView();

        protected abstract GeneralViewHolder populateHolder(GeneralViewHolder holder);
    }
}
