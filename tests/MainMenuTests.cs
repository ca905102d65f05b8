/*
 * Tests the main menu: its places for a fix, the share prompt when there are none, numbered
 * errors, the menu and the place detail. It also tests LocationItemAdapter's row rules directly.
 * Most tests reach the menu with MainMenu and then send Fix. A server stop is used to make the
 * next call fail.
 */
using System.Globalization;
using ActionRadar.Core.Concretes;
using ActionRadar.Droid;
using ActionRadar.Droid.Activities;
using ActionRadar.Droid.Concretes;
using Android.App;
using Android.Views;
using Android.Widget;
using Xunit;

namespace ActionRadar.Tests
{
    /// <summary>
    /// The main menu's places, share, error paths, menu and the place detail; the rows'
    /// rules.
    /// </summary>
    public class MainMenuTests
    {
        private const string Fix = "fix 50.1 10.2 Lindenau";

        [Fact]
        public void AFixShowsTheCityAndThePlacesNearIt()
        {
            using (Phone phone = new Phone())
            {
                phone.MainMenu();
                string screen = phone.Do(Fix);
                Assert.Contains("locationText \"You are in Lindenau right now\" bold", screen);
                // The name "Hallenbad und Saunalandschaft" (29 characters) is cut to its first 25
                // characters, "Hallenbad und Saunalandsc".
                Assert.Contains("row 2:\n      location_name \"Hallenbad und Saunalandsc\"\n      location_count \"0\"\n      thumbnail image=photo\n      frequency image=TriangleDown", screen);
                // The places this fix returns fill rows 0 to 4 at most.
                Assert.DoesNotContain("row 5:", screen);
                Assert.DoesNotContain("progress:", screen);
            }
        }

        [Fact]
        public void NoPlacesShowsTheSharePromptThatSharesTheApp()
        {
            using (Phone phone = new Phone())
            {
                phone.MainMenu();
                string screen = phone.Do("fix 0 0 Nowhere");
                Assert.Contains("mainMenu_list_locationList invisible", screen);
                Assert.Contains("mainMenu_rel_shareLayout\n    mainMenu_text_shareDescr \"No places near you yet.", screen);
                // Share goes through a chooser wrapping a plain-text SEND with the app's subject
                // and text.
                Assert.Contains("intent sent: android.intent.action.CHOOSER android.intent.extra.INTENT={android.intent.action.SEND type=text/plain android.intent.extra.SUBJECT=\"Action Radar\" android.intent.extra.TEXT=\"See how busy", phone.Do("tap mainMenu_button_share"));
            }
        }

        [Fact]
        public void ErrorsShowTheirNumberAndOkOpensTheLocationSettings()
        {
            using (Phone phone = new Phone())
            {
                phone.Boot();
                phone.Expect("[WelcomeActivity]");
                phone.Do("provider network off");
                Assert.Contains("Please turn on location.\\n\\nError: #1", phone.Do("tap welcome_button_start"));
                Assert.Contains("intent sent: android.settings.LOCATION_SOURCE_SETTINGS", phone.Do("ok"));
                phone.Do("provider network on");
                // With the provider back on, returning from settings starts finding the city
                // again.
                Assert.Contains("progress: Finding your city...", phone.Do("back"));
                // A fix without a city name gives error #2, and the progress indicator must be
                // removed.
                Assert.Contains("Error: #2", phone.Do("fix 50.1 10.2"));
                Assert.DoesNotContain("progress:", phone.Screen);
                phone.Do("ok");
                phone.Do("back");
                phone.StopServer();
                // With the server stopped, loading the places gives error #4, again without a
                // progress indicator left on screen.
                Assert.Contains("Error: #4", phone.Do(Fix));
                Assert.DoesNotContain("progress:", phone.Screen);
            }
        }

        [Fact]
        public void MenuRefreshesOrOpensSettings()
        {
            using (Phone phone = new Phone())
            {
                phone.MainMenu();
                phone.Do(Fix);
                Assert.Contains("menu: Refresh | Settings", phone.Do("tap mainMenu_image_settingsButton"));
                Assert.Contains("progress: Finding your city...", phone.Do("menu Refresh"));
                phone.Do("tap mainMenu_image_settingsButton");
                Assert.Contains("[SettingsActivity]", phone.Do("menu Settings"));
            }
        }

        [Fact]
        public void DetailShowsThePlaceAndNavigatesWithPointDecimals()
        {
            // German formatting writes decimals with commas. The navigation URI must still use
            // points, as in "50.097, 10.196".
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (Phone phone = new Phone())
                {
                    phone.MainMenu();
                    phone.Do(Fix);
                    Assert.Contains("Name \"Hallenbad und Saunalandsc\" bold\n  locationDetail_text_locationCount \"0\"\n  locationDetail_text_locationStreet \"Badstrasse 8\"\n  locationDetail_text_locationZipCity \"97501 Lindenau\"\n  locationDetail_image_thumbnail image=photo", phone.Do("item 2"));
                    Assert.Contains("intent sent: android.intent.action.VIEW data=google.navigation:q=50.097, 10.196", phone.Do("tap locationDetail_button_map"));
                }
            }
            finally
            {
                // Resetting the culture to null keeps the German culture from leaking into later
                // tests on other threads.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void APhotoThatFailsShowsThePinnedDrawable()
        {
            using (Phone phone = new Phone())
            {
                phone.MainMenu();
                phone.Do(Fix);
                phone.StopServer();
                // With the server stopped the photo cannot load, so the detail shows the
                // PhotoFailed drawable instead.
                Assert.Contains("locationDetail_image_thumbnail image=PhotoFailed", phone.Do("item 0"));
            }
        }

        [Fact]
        public void RowsCutLongNamesAndShowEachFrequencysIcon()
        {
            string[] icons = { "SmTriangleDownDownDown", "SmTriangleDownDown", "SmTriangleDown", "TriangleDown", "Star", "TriangleUp", "TriangleUpUp" };
            // Frequencies run from -3 to 3 in order, so -3 maps to SmTriangleDownDownDown, 0 to
            // TriangleDown, 1 to Star and 3 to TriangleUpUp.
            List<Location> places = icons.Select((icon, i) => new Location { business_name = i == 0 ? "Hallenbad und Saunalandschaft" : "Kiosk", frequency = i - 3 }).ToList();
            using (Phone phone = new Phone(server: false))
            {
                phone.Boot(typeof(WelcomeActivity));
                // The views are built on the UI thread, using the activity on top of the stack as
                // context.
                List<View> rows = phone.Device.OnUi(() =>
                {
                    LocationItemAdapter adapter = new LocationItemAdapter(places, (Activity)phone.Device.Stack.Last());
                    return places.Select((place, i) => adapter.GetView(i, null, null)).ToList();
                });
                Assert.Equal(icons, rows.Select(r => r.FindViewById<ImageView>(Resource.Id.frequency).Image));
                // GetView cuts the name in the Location object itself, not only in the row's text.
                Assert.Equal("Hallenbad und Saunalandsc", places[0].business_name);
                // A name of 25 characters or fewer stays as it is.
                Assert.Equal("Kiosk", rows[1].FindViewById<TextView>(Resource.Id.location_name).Text);
            }
        }
    }
}
