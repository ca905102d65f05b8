/*
 * Checks the LocationService that the alarm schedules. It takes one fix, reports it to the server
 * and stops. A refused report goes to metrics and adds no count. Fix follows the phone's "fix
 * latitude longitude city" command. FirstRow is the first place row up to its count, so each test
 * appends the count it expects.
 */
using HockeyApp.Android.Metrics;
using Xunit;

namespace ActionRadar.Tests
{
    /// <summary>
    /// The alarm starts LocationService, which reports the next fix and stops.
    /// </summary>
    public class LocationServiceTests
    {
        private const string Fix = "fix 50.1 10.2 Lindenau";
        private const string FirstRow = "row 0:\n      location_name \"Marktplatz Café\"\n      location_count ";

        [Fact]
        public void TheServiceReportsTheNextFixAndThePlaceCountsIt()
        {
            using (Phone phone = new Phone())
            {
                phone.MainMenu();
                phone.Expect("services: LocationService");
                // After one fix the service has stopped and left no location listener running.
                Assert.DoesNotContain("services:", phone.Do(Fix));
                Assert.DoesNotContain("location updates:", phone.Screen);
                phone.Do("tap mainMenu_image_settingsButton");
                phone.Do("menu Refresh");
                // The fix reported earlier by the service counts one person, so the refreshed row
                // shows 1.
                Assert.Contains(FirstRow + "\"1\"", phone.Do(Fix));
            }
        }

        [Fact]
        public void ARefusedReportGoesToMetricsAndIsNotCounted()
        {
            using (Phone phone = new Phone())
            {
                phone.Boot();
                phone.Expect("services: LocationService");
                phone.StopServer();
                // The restarted server refuses the report, which must add exactly one metrics
                // event and leave the count at 0.
                phone.StartServer();
                int events = MetricsManager.Events.Count;
                Assert.DoesNotContain("services:", phone.Do(Fix));
                Assert.Contains("Position report refused", MetricsManager.Events.Last());
                Assert.Equal(events + 1, MetricsManager.Events.Count);
                phone.Do("tap welcome_button_start");
                Assert.Contains(FirstRow + "\"0\"", phone.Do(Fix));
            }
        }
    }
}
