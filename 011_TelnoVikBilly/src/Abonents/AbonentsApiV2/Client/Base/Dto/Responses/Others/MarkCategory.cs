/*
 * Names three mark categories numbered 1 to 3, each with a Russian Description text. The value 0
 * has no name.
 */
using System.ComponentModel;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

public enum MarkCategory
{
    [Description("Статус организации")] LegalState = 1,
    [Description("Метки влекущие за собой специфику работы с клиентом")] Specificity,
    [Description("Информационные метки, сегменты")] Segment
}
