/*
 * Holds the errors raised by tariff lookups. The not-found exceptions put the requested identifier
 * into their message, and UnknownTariffException takes its message from the caller.
 */
namespace TelnoVik.Talk.Billing.Tariffs.Exceptions;

public class TariffNotFoundByNamedIdException(string namedId) : Exception($"Не найден тариф по именованному идентификатору '{namedId}'");

public class TariffsNotInitializedException() : Exception("Тарифы не инициализированы");

public class TariffNotFoundByIdException(string id) : Exception($"Не найден тариф по идентификатору '{id}'");

public class UnknownTariffException(string message) : Exception(message);
