/*
 * String keys for billable resources; Sip shares the value "sip" with ModificatorName.Sip, and
 * Viewers holds the singular "viewer".
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public static class ResourceName
{
    public const string Users = "users";
    public const string Room = "room";
    public const string Terminal = "terminal";
    public const string Sip = "sip";
    public const string Viewers = "viewer";
    public const string Speakers = "speakers";
    public const string Events = "events";
    public const string Emails = "emails";
    public const string Check = "check";
}
