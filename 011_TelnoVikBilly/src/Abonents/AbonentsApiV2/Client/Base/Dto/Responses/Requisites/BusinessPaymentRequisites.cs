/*
 * Holds the optional bank and account fields of business payment requisites.
 */
#nullable enable

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record BusinessPaymentRequisites (
        string? Bik,
        string? BankName,
        string? CorrespondentAccount,
        string? BankAccount
    );
