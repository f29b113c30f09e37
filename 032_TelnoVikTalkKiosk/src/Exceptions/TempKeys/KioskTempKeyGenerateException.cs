/*
 * Reports a failure to generate a kiosk temporary key; it derives straight from TalkExceptionBase
 * and carries only a caller-supplied message.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions.TempKeys;

public class KioskTempKeyGenerateException : TalkExceptionBase
{
    public KioskTempKeyGenerateException(string message)
        : base(ErrorCodes.Kiosks.TempKeyGenerating, message, LogLevel.Warning)
    {
    }
}
