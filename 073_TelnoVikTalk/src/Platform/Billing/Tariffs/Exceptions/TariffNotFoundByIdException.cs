/*
 * Exception whose Russian message quotes the tariff identifier that was not found.
 */
using System;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Exceptions
{
    public class TariffNotFoundByIdException : Exception
    {
        public TariffNotFoundByIdException(string id) : base($"Не найден тариф по идентификатору '{id}'")
        {
        }
    }
}
