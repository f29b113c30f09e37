/*
 * Specializes ComboBoxUserFriendly to DCType items and adds no members of its own.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public class ComboBoxDCType : ComboBoxUserFriendly<DCType>
    {
    }
}
