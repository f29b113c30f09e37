/*
 * Case handling for like matching, Normal or Insensitive; Normal is the default.
 */
namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public enum LikeCase
    {
        Normal,
        Insensitive,
    }
}
