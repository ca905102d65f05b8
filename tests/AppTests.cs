/*
 * Boots the app on a simulated phone and checks the screen dumps. Without a back end,
 * SetupActivity shows the preparing text and then a server error dialog. After that dialog,
 * LocationService is still scheduled. The Welcome and Settings screens are matched line by line,
 * and their buttons must navigate or send intents.
 */
using ActionRadar.Droid.Activities;
using Xunit;

namespace ActionRadar.Tests
{
    /// <summary>
    /// The app starts on the device; the Welcome and Settings screens.
    /// </summary>
    public class AppTests
    {
        [Fact]
        public void StartWithoutBackEndSchedulesTheServiceAndShowsTheServerError()
        {
            using (Phone phone = new Phone(server: false))
            {
                phone.Boot();
                Assert.Contains("loadingTxt \"Preparing your anonymous account...\" bold", phone.Expect("[SetupActivity]"));
                phone.Expect("dialog: Error: \"The server could not be reached.\" [OK]");
                Assert.DoesNotContain("dialog:", phone.Do("ok"));
                phone.Expect("services: LocationService");
            }
        }

        [Fact]
        public void WelcomeShowsItsTextsAndStartLeavesOnlyTheMainMenu()
        {
            using (Phone phone = new Phone())
            {
                // Each ".*" absorbs indentation. The one unmatched line between working and Rise
                // is the legend heading. Boot with a type starts that activity directly and
                // returns its screen.
                Assert.Matches("title \"Welcome to Action Radar\" bold\n.*idea \"Action Radar shows.*\n.*working \"Your phone.*\n.*\n.*Rise \"More.*\n.*Fall \"Fewer.*\n.*Steady \"About.*\n.*start \"let's start\"", phone.Boot(typeof(WelcomeActivity)));
                Assert.Contains("[MainMenuActivity]", phone.Do("tap welcome_button_start"));
                // Start must finish Welcome, so back leaves the app instead of returning to it.
                Assert.Contains("[home screen]", phone.Do("back"));
            }
        }

        [Fact]
        public void SettingsShowsTheVersionAndSendsMail()
        {
            using (Phone phone = new Phone(server: false))
            {
                Assert.Matches("version \"Action Radar 1.0\" bold\n.*contactInfo \"Questions.*\n.*\n.*Rise \"More.*\n.*Fall \"Fewer.*\n.*Steady \"About.*\n.*send \"send mail\"", phone.Boot(typeof(SettingsActivity)));
                // The message/rfc822 type limits the chooser to mail apps, and the support address
                // goes in as EMAIL.
                Assert.Contains("intent sent: android.intent.action.SEND type=message/rfc822 android.intent.extra.EMAIL=[service@support.example]", phone.Do("tap settings_button_send"));
            }
        }
    }
}
