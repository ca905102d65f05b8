/*
 * List adapter that shows Location items, each row inflated from the LocationListItem layout and
 * filled by a LocationItemViewHolder. setupView builds the holder from the row's views, and
 * populateHolder hands the Location at itemPosition to that holder.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using ActionRadar.UI.Adapters;
using Android.Content;
using ActionRadar.Core.Concretes;
using ActionRadar.Core.Abstracts;
using ActionRadar.UI.Views;

namespace ActionRadar.Droid.Concretes
{
    public class LocationItemAdapter : GeneralAdapter
    {
        public LocationItemAdapter(List<Location> l, Activity a)
        {
            this.context = a;
            // Copied into a new list of APIModel so the base adapter's items field can hold them;
            // the list passed in is not kept.
            this.items = new List<APIModel>();
            this.items.AddRange(l);
        }

        public override long GetItemId(int position)
        {
            // The row id is the model's pk value.
            return this.items[position].pk;
        }

        protected override View createView()
        {
            return activity.LayoutInflater.Inflate(Resource.Layout.LocationListItem, _parentView, false);
        }

        protected override GeneralViewHolder populateHolder(GeneralViewHolder holder)
        {
            // Both casts hold because the constructor only adds Locations and setupView only
            // creates LocationItemViewHolder instances.
            var location = (Location)items[itemPosition];
            var locationHolder = (LocationItemViewHolder)holder;

            if (location != null)
            {
                locationHolder.ApplyData(location, this.activity);
            }

            return locationHolder;
        }

        protected override GeneralViewHolder setupView()
        {
            return new LocationItemViewHolder()
            {
                LocationName = _convertView.FindViewById<MainTextView>(Resource.Id.location_name),
                LocationCount = _convertView.FindViewById<MainTextView>(Resource.Id.location_count),
                Thumbnail = _convertView.FindViewById<ImageView>(Resource.Id.thumbnail),
                Frequency = _convertView.FindViewById<ImageView>(Resource.Id.frequency)
            };
        }
    }
}
