/*
 * Introduction screen that fills a title, two explanation texts, the trend legend and a start
 * button from localized strings. The start button hands over to the main menu. Views are bound
 * before text is assigned, and the click handler is attached last.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using ActionRadar.Core.Localization;
using ActionRadar.Core.Patterns;
using ActionRadar.UI.Views;

namespace ActionRadar.Droid.Activities
{
    [Activity(Label = "WelcomeActivity", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class WelcomeActivity : Activity
    {
        private MainTextView _title;
        private MainTextView _idea;
        private MainTextView _working;

        private MainTextView _legend;
        private MainTextView _riseDescr;
        private MainTextView _fallDescr;
        private MainTextView _steadyDescr;

        private Button _startButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Welcome);
            setupViews();
            localize();
            assignEvents();
        }

        private void setupViews()
        {
            _title = FindViewById<MainTextView>(Resource.Id.welcome_text_title);
            _idea = FindViewById<MainTextView>(Resource.Id.welcome_text_idea);
            _working = FindViewById<MainTextView>(Resource.Id.welcome_text_working);
            _legend = FindViewById<MainTextView>(Resource.Id.welcome_text_legendTitle);
            _riseDescr = FindViewById<MainTextView>(Resource.Id.welcome_text_descrRise);
            _fallDescr = FindViewById<MainTextView>(Resource.Id.welcome_text_descrFall);
            _steadyDescr = FindViewById<MainTextView>(Resource.Id.welcome_text_descrSteady);

            _startButton = FindViewById<Button>(Resource.Id.welcome_button_start);
            // Bolding happens when the view is bound, before localize sets the title text.
            _title.MakeBold();
        }

        private void localize()
        {
            _title.Text = Localization.Static.Raw(ResourceKeyNames.Static.WelcomeTitle);
            _idea.Text = Localization.Static.Raw(ResourceKeyNames.Static.WelcomeTextIdea);
            _working.Text = Localization.Static.Raw(ResourceKeyNames.Static.WelcomeTextWorking);
            _legend.Text = Localization.Static.Raw(ResourceKeyNames.Static.Legend);
            _riseDescr.Text = Localization.Static.Raw(ResourceKeyNames.Static.RiseDescription);
            _fallDescr.Text = Localization.Static.Raw(ResourceKeyNames.Static.FallDescription);
            _steadyDescr.Text = Localization.Static.Raw(ResourceKeyNames.Static.SteadyDescription);
            // As on the other screens, the button caption uses Lower while body texts use Raw.
            _startButton.Text = Localization.Static.Lower(ResourceKeyNames.Static.LetsStart);
        }

        private void assignEvents()
        {
            _startButton.Click += this.startButtonClick;
        }

        private void startButtonClick(object sender, EventArgs e)
        {
            // The intent is built against the application context, which is allowed here because
            // NewTask is set.
            Intent mainActivity = new Intent(this.ApplicationContext, typeof(MainMenuActivity));
            // ClearTask together with NewTask removes this welcome screen and every other activity
            // in the task. MainMenuActivity becomes the root, so Back leaves the app instead of
            // returning here.
            mainActivity.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            StartActivity(mainActivity);
        }
    }
}
