using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace KE.API.FSprinterV3.TransportObjects
{
    /// <summary>
    /// Optional print settings; null nullable values are left out by the serializer from
    /// FSPrinterJsonSerializerFactory.
    /// </summary>
    public class PrintOptions
    {
        /// <summary>
        /// Приоритет обработки заявки на печать
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Priority Priority { get; set; }

        /// <summary>
        /// Время, в течение которого необходимо хранить печатный документ
        /// </summary>
        public TimeSpan? ContentTtl { get; set; }

        /// <summary>
        /// Идентификатор шаблона печатной формы
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// Идентификатор группы шаблонов
        /// </summary>
        public string TemplateGroup { get; set; }

        /// <summary>
        /// Признак необходимости подсчитывать количество страниц. По умолчанию подсчет не выполняется
        /// </summary>
        public bool? NeedCountPages { get; set; }

        /// <summary>
        /// Признак необходимости печатать пустые страницы. По умолчанию пустые страницы не печатаются
        /// </summary>
        public bool? PrintEmptyPages { get; set; }
    }
}
