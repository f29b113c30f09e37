namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.Constants;

/// <summary>
/// Named ids of the billing records (modificators, stream tariffs and their resources) that the subscription maker
/// reads; the values are those of ModificatorName, TariffName and ResourceName.
/// </summary>
public static class BillingProductModificatorNamedIds
{
    public const string Videoterminal = ModificatorName.VideoTerminal;
    public const string Sip = ModificatorName.Sip;
    public const string Dlp = ModificatorName.Dlp;
    public const string Invites = ModificatorName.Invites;
    public const string Messenger = ModificatorName.Messenger;
    public const string Emails = ResourceName.Emails;
    public const string Webinar = "webinar";
    public const string Broadcast = "broadcast";
}
