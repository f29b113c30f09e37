/*
 * Holds the optional bank and treasury account fields of budget payment requisites.
 */
#nullable enable

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record BudgetPaymentRequisites(
    string? Bik,
    string? BankName,
    string? TreasurySingleAccount,
    string? TreasuryAccount,
    string? TreasuryPersonalAccount
);
