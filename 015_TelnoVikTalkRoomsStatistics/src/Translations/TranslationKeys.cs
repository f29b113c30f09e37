/*
 * Holds the lookup keys that link statistics labels to their translated text.
 */
namespace TelnoVik.Talk.Rooms.Statistics.Translations;

internal class TranslationKeys
{
    public const string RegisteredUser = "Statistics.RegisteredUser";
    public const string Guest = "Statistics.Guest";
    public const string Yes = "Statistics.Yes";
    public const string No = "Statistics.No";
    /// <summary>
    /// The key text says InternalUser, not KnownUser.
    /// </summary>
    public const string KnownUser = "Statistics.InternalUser";
    public const string Anonymous = "Statistics.Anonymous";
}
