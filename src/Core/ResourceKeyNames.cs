/*
 * Holds the English text that the activities show, as read-only fields on one shared instance of
 * the LazyStatic type. Most values are shown as they stand. CityRightNow is a format template, and
 * NoLocation and PrepareError appear inside error dialogs. The tests match screen dumps against
 * these exact strings, so changing one breaks those tests.
 */
using ActionRadar.Core.Patterns;

namespace ActionRadar.Core.Localization
{
    /// <summary>
    /// The English text of each key that the activities read.
    /// </summary>
    public class ResourceKeyNames : LazyStatic<ResourceKeyNames>
    {
        /// <summary>
        /// {0} takes the city name from the fix: a fix naming Lindenau is shown as "You are in
        /// Lindenau right now".
        /// </summary>
        public readonly string CityRightNow = "You are in {0} right now";
        public readonly string ContactInfo = "Questions or ideas? Write to us.";
        /// <summary>
        /// FallDescription, RiseDescription and SteadyDescription make up the legend on the Welcome
        /// and Settings screens. Each compares the current count with the count from half an hour
        /// before.
        /// </summary>
        public readonly string FallDescription = "Fewer people than half an hour ago";
        public readonly string GettingCity = "Finding your city...";
        public readonly string GettingLocations = "Finding places near you...";
        public readonly string Legend = "Legend";
        public readonly string LetsStart = "Let's start";
        public readonly string LoggingIn = "Logging in...";
        public readonly string NoCityFound = "Your city could not be found.";
        /// <summary>
        /// Shown with "\n\nError: #1" appended when the network provider is off, and OK then opens
        /// the location settings.
        /// </summary>
        public readonly string NoLocation = "Please turn on location.";
        public readonly string OK = "OK";
        /// <summary>
        /// Shown in an "Error:" dialog when the server refuses registration; nothing is stored in
        /// that case.
        /// </summary>
        public readonly string PrepareError = "Your account could not be set up.";
        public readonly string Preparing = "Preparing your anonymous account...";
        public readonly string Refresh = "Refresh";
        public readonly string RiseDescription = "More people than half an hour ago";
        public readonly string ServerError = "The server could not be reached.";
        public readonly string SendMail = "Send mail";
        public readonly string Settings = "Settings";
        public readonly string Share = "Share";
        public readonly string ShareChooserTitle = "Share with";
        /// <summary>
        /// Replaces the hidden place list when a fix has no places near it, above the share button.
        /// </summary>
        public readonly string ShareDescription = "No places near you yet. Tell your friends!";
        public readonly string ShareText = "See how busy the places near you are with Action Radar.";
        public readonly string StartNavigation = "Start navigation";
        public readonly string SteadyDescription = "About as many people as half an hour ago";
        public readonly string WelcomeTextIdea = "Action Radar shows how busy the places around you are.";
        public readonly string WelcomeTextWorking = "Your phone reports its position anonymously.";
        public readonly string WelcomeTitle = "Welcome to Action Radar";
    }
}
