/*
 * Exception whose Russian message quotes the named identifier for which no tariff was found.
 */
using System;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Exceptions
{
    public class TariffNotFoundByNamedIdException : Exception
    {
        public TariffNotFoundByNamedIdException(string namedId) : base($"Не найден тариф по именованному идентификатору '{namedId}'")
        {
        }
    }
}
