using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V2.Orders
{
    /// <summary>
    /// Stages are spaced by the hundred: a start value and its finished value 100 above, e.g.
    /// CreatingInOrders 3000 then CreatedInOrders 3100. WritingOffLimitedResources 2600 and 2700
    /// sit inside the 2000 block. Error 99999 lies above every stage, so a numeric range check over
    /// stages must leave it out. CartWorkflowFinalization.StatusType uses identical numbers.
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
        Error = 99999
    }
}
