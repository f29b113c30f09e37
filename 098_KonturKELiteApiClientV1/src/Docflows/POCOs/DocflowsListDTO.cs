namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    /// <summary>
    /// DTO, представляющий список документов на обработку.
    /// </summary>
    public class DocflowsListDTO
    {
        /// <summary>
        /// Количество документов на обработку во всём списке.
        /// </summary>
        public long TotalCount { get; set; }

        /// <summary>
        /// Список документов на обработку для зазпрашиваемой страницы.
        /// </summary>
        public DocflowDTO[] Docflows { get; set; }
    }
}
