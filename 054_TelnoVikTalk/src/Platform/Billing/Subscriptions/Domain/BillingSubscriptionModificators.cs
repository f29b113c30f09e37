/*
 * Holds a subscription's on/off add-ons and the number of additional stream emails.
 * GetEnabledModificatorNames reports which of them are active as names.
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public class BillingSubscriptionModificators
{
    public BillingSubscriptionModificators()
    {
    }

    public BillingSubscriptionModificators(bool includeKiosk, bool includeSip, int additionalStreamEmails, bool includeMessenger)
    {
        IncludeKiosk = includeKiosk;
        IncludeSip = includeSip;
        AdditionalStreamEmails = additionalStreamEmails;
        IncludeMessenger = includeMessenger;
    }

    public bool IncludeKiosk { get; private set; }
    public bool IncludeSip { get; private set; }
    public int AdditionalStreamEmails { get; private set; }
    public bool IncludeMessenger { get; private set; }
    public bool IncludeClientsTelemetry { get; set; }
    public bool IncludeDlp { get; set; }
    public bool UnlimitedWhiteboards { get; set; }

    /// <summary>
    /// Yields names lazily in a fixed order and reads the properties at enumeration time.
    /// AdditionalStreamEmails counts only when above zero, so zero or a negative value yields no
    /// name. For example, with IncludeSip and IncludeDlp set, the result is "Sip", then "Dlp". When
    /// nothing is enabled, the sequence is empty.
    /// </summary>
    public IEnumerable<string> GetEnabledModificatorNames()
    {
        if (IncludeKiosk)
            yield return "Kiosk";
        if (IncludeSip)
            yield return "Sip";
        if (AdditionalStreamEmails > 0)
            yield return "AdditionalStreamEmails";
        if (IncludeMessenger)
            yield return "Messenger";
        if (IncludeClientsTelemetry)
            yield return "ClientsTelemetry";
        if (IncludeDlp)
            yield return "Dlp";
        if (UnlimitedWhiteboards)
            yield return "UnlimitedWhiteboards";
    }
}
