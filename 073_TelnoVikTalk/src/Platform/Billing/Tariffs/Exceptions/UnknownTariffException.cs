/*
 * Exception that passes the caller's message to the base unchanged.
 */
using System;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Exceptions
{
    public class UnknownTariffException : Exception
    {
        public UnknownTariffException(string message) : base(message)
        {
        }
    }
}
