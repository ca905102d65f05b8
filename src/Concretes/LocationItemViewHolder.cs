/*
 * Row view holder that fills one location row: a name cut to 25 characters, the total count, a
 * trend icon chosen from the frequency value and a thumbnail loaded through Universal Image
 * Loader. The thumbnail work is queued to the thread pool and then posted back to the UI thread,
 * where the image loader is given the ImageView.
 */
using ActionRadar.Core.Concretes;
using ActionRadar.UI.Adapters;
using ActionRadar.UI.Views;
using Android.App;
using Android.Views;
using Android.Widget;
using System;
using System.Threading;

namespace ActionRadar.Droid.Concretes
{
    public class LocationItemViewHolder : GeneralViewHolder
    {
        public MainTextView LocationName;
        public MainTextView LocationCount;
        public ImageView Thumbnail;
        public ImageView Frequency;

        public void ApplyData(Location l, Activity a)
        {
            var MAX_LENGTH = 25;

            if (l.business_name.Length > MAX_LENGTH)
            {
                // The shortened name is written back into the Location itself; for example a
                // 30-character name keeps its first 25 characters, both in the row and in the
                // model.
                l.business_name = l.business_name.Substring(0, MAX_LENGTH);
            }

            LocationName.Text = l.business_name;
            LocationCount.Text = l.total_count.ToString();

            ThreadPool.QueueUserWorkItem(o => loadThumbnail(a, l.image_url));
            setFrequencyIndicator(l.frequency);
        }

        private void setFrequencyIndicator(int freq)
        {
            // Values outside -3 to 3 match no case and leave whatever image the view already
            // shows.
            switch (freq)
            {
                case 3:
                    Frequency.SetImageResource(Resource.Drawable.TriangleUpUp);
                    break;
                case 2:
                    Frequency.SetImageResource(Resource.Drawable.TriangleUp);
                    break;
                case 1:
                    Frequency.SetImageResource(Resource.Drawable.Star);
                    break;
                case 0:
                    Frequency.SetImageResource(Resource.Drawable.TriangleDown);
                    break;
                case -1:
                    Frequency.SetImageResource(Resource.Drawable.SmTriangleDown);
                    break;
                case -2:
                    Frequency.SetImageResource(Resource.Drawable.SmTriangleDownDown);
                    break;
                case -3:
                    Frequency.SetImageResource(Resource.Drawable.SmTriangleDownDownDown);
                    break;
            }
        }

        private void loadThumbnail(Activity a, string url)
        {
            try
            {
                // The try covers only posting the work; DisplayImage runs later on the UI thread,
                // outside this try.
                a.RunOnUiThread(() =>
                {
                    UniversalImageLoader.Core.ImageLoader.Instance.DisplayImage(url, this.Thumbnail);
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
