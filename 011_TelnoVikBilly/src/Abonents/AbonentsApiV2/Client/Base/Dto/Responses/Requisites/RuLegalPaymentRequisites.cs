/*
 * Immutable record holding a Type string beside two nullable variants of requisites, business and
 * budget.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record RuLegalPaymentRequisites
(
    string Type,
    BusinessPaymentRequisites? BusinessPaymentRequisites,
    BudgetPaymentRequisites? BudgetPaymentRequisites);
