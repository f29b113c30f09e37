/*
 * Classifies discounts by kind, and each value carries a Russian Description attribute that can
 * serve as its display label.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

public enum DiscountType
{
    /// <summary>
    /// Zero is the default for an unset field, so an unassigned discount type reads as Unknown.
    /// </summary>
    [Description("Неизвестный тип скидки")]
    Unknown = 0,

    [Description("На счёт")]
    Bill = 1,

    [Description("Акция")]
    SpecialOffer = 2,

    [Description("Накопительная")]
    Partition = 3,

    [Description("Позиционная")]
    Positional = 4,

    [Description("На комплект тарифов")]
    TariffBundle = 5,

    [Description("Оптовая")]
    Wholesale = 6,

    [Description("Программа лояльности")]
    KonturBonus = 7,
}
