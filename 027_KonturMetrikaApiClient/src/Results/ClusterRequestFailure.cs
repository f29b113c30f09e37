/*
 * Records a cluster request that ended with a non-Success ClusterResultStatus; it keeps the status
 * for the summary and formats it into ErrorMessage.
 */
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Results
{
    /// <summary>
    /// Ошибка, возникшая при отправке запроса
    /// </summary>
    public class ClusterRequestFailure : IApiFailure
    {
        public ClusterRequestFailure(ClusterResult result)
        {
            Status = result.Status;
            ErrorMessage = $"Unsuccessful request to cluster with error {result.Status}";
        }

        public ClusterResultStatus Status { get; }
        public string ErrorMessage { get; }
    }
}
