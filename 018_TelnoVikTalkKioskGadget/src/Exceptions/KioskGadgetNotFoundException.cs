/*
 * Not-found error for a gadget, carrying the reference as gadgetRef both in the error data and in
 * the Warning-level log template.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Gadget.Exceptions;

public class KioskGadgetNotFoundException : NotFoundException
{
    public KioskGadgetNotFoundException(string gadgetRef)
        : base(ErrorCodes.Kiosks.GadgetNotFound, new Dictionary<string, object?> {{"gadgetRef", gadgetRef}}, $"Гаджет {gadgetRef} не найден", LogLevel.Warning, "Гаджет {gadgetRef} не найден", gadgetRef)
    {
    }
}
