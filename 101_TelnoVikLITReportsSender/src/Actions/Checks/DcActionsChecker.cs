/*
 * Decides, for each DC type, whether this app may work with it. NDFL2 and NDFL6 are blocked, and
 * the tooltip text for them points the user to the web version.
 */
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.ReportsSender.Actions.Checks
{
    internal static class DcActionsChecker
    {
        private static readonly DCType[] disabledDcTypes =
            {
                DCType.NDFL2,
                DCType.NDFL6
            };

        public static bool IsWorkWithDcTypeEnabled(DCType dcType)
        {
            return disabledDcTypes.All(x => x != dcType);
        }

        public static string GetToolTipTextIfDcTypeDisabled(DCType dcType)
        {
            // Enabled types get null, meaning no tooltip; a blocked type gets a message that
            // includes its enum description.
            return IsWorkWithDcTypeEnabled(dcType)
                ? null
                : "Работа с документами " + dcType.GetEnumDescription() + " доступна только в веб-версии Экстерна";
        }
    }
}
