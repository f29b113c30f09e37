namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    /// <summary>
    /// DTO, представляющий метаинформацию для списка документов.
    /// </summary>
    public class DCMetaDTO
    {
        /// <summary>
        /// Список метаинформации для документаов в коллеции.
        /// </summary>
        public DCMetaItemDTO[] Items { get; set; }
    }
}
