/*
 * Holds the string keys docflow_key and transaction_id.
 */
namespace KE.API.ExternDocflowServiceV2
{
    public static class DocflowTemplate
    {
        public const string DocflowKey = "docflow_key";
        public const string TransactionId = "transaction_id";
    }
}
