using System.ComponentModel;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts.CartWorkflowFinalization
{
    /// <summary>
    /// Identical names and numbers to Orders V2 StatusType. A status passed between the two by
    /// number keeps its meaning only while both lists match, so add any new stage to both. Each
    /// start value has its finished value 100 above, e.g. CreatingInPayments 4000 and
    /// CreatedInPayments 4100, and Error 99999 lies above every stage.
    /// </summary>
    public enum StatusType
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        [Description("Неизвестно")]
        Unknown = 0,

        /// <summary>
        /// Создание
        /// </summary>
        [Description("Создание")]
        Draft = 1000,

        /// <summary>
        /// Формируются данные
        /// </summary>
        [Description("Формируются данные")]
        Generating = 2000,

        /// <summary>
        /// Окончили формирование данных
        /// </summary>
        [Description("Закончили формирование данных")]
        Generated = 2100,

        /// <summary>
        /// Списание лимитированных ресурсов и бонусных баллов
        /// </summary>
        [Description("Списание лимитированных ресурсов и бонусных баллов")]
        WritingOffLimitedResources = 2600,

        /// <summary>
        /// Списали лимитированные ресурсы и бонусные баллы
        /// </summary>
        [Description("Списали лимитированные ресурсы и бонусные баллы")]
        WrittenOffLimitedResources = 2700,

        /// <summary>
        /// Создание данных в Заказах
        /// </summary>
        [Description("Создание данных в Заказах")]
        CreatingInOrders = 3000,

        /// <summary>
        /// Окончили создание данных в Заказах
        /// </summary>
        [Description("Закончили создание данных в Заказах")]
        CreatedInOrders = 3100,

        /// <summary>
        /// Создание данных в Платежах
        /// </summary>
        [Description("Создание данных в Платежах")]
        CreatingInPayments = 4000,

        /// <summary>
        /// Окончили создание данных в Платежах
        /// </summary>
        [Description("Закончили создание данных в Платежах")]
        CreatedInPayments = 4100,

        /// <summary>
        /// Создание данных в ТиД
        /// </summary>
        [Description("Создание данных в ТиД")]
        CreatingInTid = 5000,

        /// <summary>
        /// Закончили создание данных в ТиД
        /// </summary>
        [Description("Закончили создание данных в ТиД")]
        CreatedInTid = 5100,

        /// <summary>
        /// Завершение
        /// </summary>
        [Description("Завершение")]
        Finalizing = 6000,

        /// <summary>
        /// Выставлен
        /// </summary>
        [Description("Выставлен")]
        Created = 6100,

        /// <summary>
        /// Ошибка
        /// </summary>
        [Description("Ошибка")]
        Error = 99999,
    }
}
