namespace TelnoVik.Talk.Billing.Tariffs.Domain
{
    /// <summary>
    /// Values start at 1, so a default 0 matches no member.
    /// </summary>
    public enum BillingTariffType
    {
        Demo = 1, //Демо
        Trial = 2, //Триальный
        Paid = 3, //Платный
        Free = 4, //Бесплатный
        NoTariff = 5, //Заглушка
    }
}
