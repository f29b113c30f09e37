/*
 * String names for the resource kinds a subscription can grant.
 */
namespace TelnoVik.Talk.Billing.Subscriptions.Domain;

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
}
