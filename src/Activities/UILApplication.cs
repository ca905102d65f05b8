using System;
using Android.App;
using Android.Runtime;
using UniversalImageLoader.Core;
using Android.Graphics;

namespace ActionRadar.Droid.Activities
{
    /// <summary>
    /// Registers this class as the application object, so OnCreate runs before any activity.
    /// </summary>
    [Application]
    public class UILApplication : Application
    {
        /// <summary>
        /// Constructor that returns the Android C++ pointer and transfers it to us 
        ///             if the runtime creates an instance.
        /// 
        /// This constructor is required for doing inheritance on the Android platform in C#. 
        /// If you're not doing that and perhaps are making this Android Activity,
        ///             as part of an assembly that does not have to be inherited from, 
        ///             you can remove this constructor.
        ///
        /// However, It is always a good idea to include such a constructor,
        ///             as the runtime may otherwise create and dispose of instances without you knowing.
        ///             Specifically if a method is called on C# object,
        ///             if the runtime knows about it, it will find the C#/Android object
        ///             and call that method. However, the garbage collector can also
        ///             run and collect it while you're using it. Specifically if you're
        ///             doing some work that takes some time. That's when you may see this
        ///             constructor getting invoked.
        ///             
        /// The javaReference is a C++ (JNI) in other words it's a pointer.transfer specifies
        /// who (C# Runtime or the Android Virtual Machine) has Responsibility for the reference (Destruction)
        /// </summary>
        protected UILApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Called by the Runtime when the application gets created
        /// The application gets created normally before any activity gets created.
        /// 
        /// It's part of the normal lifecycle of the app. So that before
        /// you get any chance to create an activity, the app needs to be created.
        /// </summary>
        /// 
        /// <remarks>
        /// this is not the constructor for this class!
        /// </remarks> 
        public override void OnCreate()
        {
            base.OnCreate();

            // Defaults for every DisplayImage call: cached on disk, a fallback image on failure,
            // and RGB_565 at 2 bytes per pixel instead of 4 for ARGB_8888, so a 300x300 bitmap
            // takes 180,000 bytes rather than 360,000.
            var options = new DisplayImageOptions.Builder()
                .CacheOnDisk(true)
                .ShowImageOnFail(Resource.Drawable.PhotoFailed)
                .BitmapConfig(Bitmap.Config.Rgb565)
                .Build();

            var config = new ImageLoaderConfiguration.Builder(this.ApplicationContext)
                .DefaultDisplayImageOptions(options)
                .DiskCacheExtraOptions(300, 300, null)
                .DiskCacheFileCount(20)
                .Build();

            // Must run before any DisplayImage call; the loader refuses to display until it is
            // initialised.
            ImageLoader.Instance.Init(config);
        }
    }
}
