// Stand-in for Backyard.Data (not served by any registry): defaults shared by the data layer.
namespace Backyard.Data;

public static class DefaultConstants
{
    /// <summary>How many times a compare-and-swap update is retried after losing to a concurrent writer.</summary>
    public const int CommonCasRetriesCount = 5;
}
