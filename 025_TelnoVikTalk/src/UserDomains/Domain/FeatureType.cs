/*
 * Features a domain can have, selected by IUserDomainsService.ModifyFeatures. The values are
 * explicit, and 11 is unused.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    // Menyat tolko dlya novoi fichi!
    public enum FeatureType
    {
        Kiosk = 1,
        Recording = 2,
        Calendars = 3,
        Sip = 4,
        Conferencing = 5,
        ServiceMenu = 6,
        Transcribe = 7,
        Chat = 8,
        Applications = 9,
        Stream = 10,
        Routing = 12,
        PrivateFileStorage = 13,
        Messenger = 14,
        Billing = 15,
        SimultaneousTranslation = 16,
        CorpTelephony = 17,
        Whiteboard = 18,
        DomainReport = 19,
        ChangeDomainName = 20,
        PersonalCustomVirtualBackgrounds = 21,
        NativeMobileConferencing = 22,
        Note = 23,
        ActivityMetrics = 24,
        NeuralNetworkVirtualBackgrounds = 25,
        CiscoJabberExternalMeeting = 26,
        Federations = 27,
        Presentations = 28,
        Timer = 29,
        DeepFakeDetector = 30,
        ClientsTelemetry = 31
    }
}
