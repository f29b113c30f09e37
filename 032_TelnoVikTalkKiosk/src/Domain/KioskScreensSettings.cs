/*
 * Screen options for a kiosk. Two nullable flags are fixed at construction, and a chosen
 * embedded-controller screen can be replaced later by code in this assembly through
 * UpdateEmbeddedControllerScreen.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskScreensSettings
    {
        public bool? UseSecondScreenForScreenShare { get; init; }
        public bool? EmbeddedControllerEnabled { get; init; }
        /// <summary>
        /// The private setter means outside code can change this only through the internal update
        /// method.
        /// </summary>
        public KioskDevice EmbeddedControllerScreen { get; private set; }

        public KioskScreensSettings(bool? useSecondScreenForScreenShare, bool? embeddedControllerEnabled, KioskDevice embeddedControllerScreen)
        {
            UseSecondScreenForScreenShare = useSecondScreenForScreenShare;
            EmbeddedControllerEnabled = embeddedControllerEnabled;
            EmbeddedControllerScreen = embeddedControllerScreen;
        }

        internal void UpdateEmbeddedControllerScreen(KioskDevice embeddedControllerScreen)
        {
            EmbeddedControllerScreen = embeddedControllerScreen;
        }
    }
}
