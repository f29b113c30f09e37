/*
 * Bad-request error for a gadget whose type is not recognised; the gadget reference goes into the
 * error data and into the Warning-level log message.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Gadget.Exceptions;

public class KioskGadgetUnknownTypeException : BadRequestException
{
    public KioskGadgetUnknownTypeException(string gadgetRef)
        : base(ErrorCodes.Kiosks.GadgetUnknownType, new Dictionary<string, object?> {{"gadgetRef", gadgetRef}}, $"Неизвестный тип гаджета {gadgetRef}", LogLevel.Warning, "Неизвестный тип гаджета {gadgetRef}", gadgetRef)
    {
    }
}
