/*
 * Four like-matching modes; Starts is zero and therefore the default.
 */
namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public enum LikeMode
    {
        Starts,
        Ends,
        Normal,
        Simple,
    }
}
