using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace KE.API.FSprinterV3.TransportObjects
{
    public class PrintRequest
    {
        /// <summary>
        /// Название внешней системы. Например, Elba. Значение задано как строковая константа (а не как enum), чтобы не требовать добавления системы в код сервиса печати при заведении новой системы
        /// </summary>
        public string SenderApp { get; set; }

        /// <summary>
        /// Тип результата работы задачи. Советуем использовать ResultType = KopfPdfV2
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ResultType ResultType { get; set; }

        /// <summary>
        /// Print settings; may be null, in which case the field is omitted.
        /// </summary>
        public PrintOptions Options { get; set; }

        /// <summary>
        /// CreateTask logs Fuf.DriveUri, so Fuf must be set or logging throws
        /// NullReferenceException.
        /// </summary>
        public InputContent Fuf { get; set; }

        /// <summary>
        /// Optional; a null array is logged as zero attachments.
        /// </summary>
        public InputContent[] Attachments { get; set; }

        /// <summary>
        /// Информация о пользователе системы
        /// </summary>
        public ClientInfo ClientInfo { get; set; }

        /// <summary>
        /// Информация о НП
        /// </summary>
        public StampInfoNP StampInfoNp { get; set; }

        /// <summary>
        /// Информация о КО
        /// </summary>
        public StampInfoKO StampInfoKo { get; set; }

        /// <summary>
        /// Технологический документ
        /// </summary>
        public TechnologicalDocumentInfo TechnologicalDocumentInfo { get; set; }
    }
}
