namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    /// <summary>
    /// DTO, представляющий описание состояния документа. 
    /// </summary>
    public class DocflowStateDescriptionDTO
    {
        /// <summary>
        /// Типы транзакций на обработку.
        /// </summary>
        public string[] TransactionTypes { get; set; }
    }
}
