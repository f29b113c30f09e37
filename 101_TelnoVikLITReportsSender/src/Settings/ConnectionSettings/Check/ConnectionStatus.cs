/*
 * Outcome of a connection check, with Russian display labels meaning OK and Error.
 */
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings.Check
{
    public enum ConnectionStatus
    {
        [EnumDescription("ОК")] OK,
        [EnumDescription("Ошибка")] Failed
    }
}
