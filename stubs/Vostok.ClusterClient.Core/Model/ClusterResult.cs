// Stand-in for Vostok.ClusterClient.Core (not served by any registry): outcome of one cluster call
// (status, the chosen replica response, every replica's result).
namespace Vostok.Clusterclient.Core.Model;

public enum ClusterResultStatus
{
    Success,
    TimeExpired,
    ReplicasExhausted,
    ReplicasNotFound,
    IncorrectArguments,
    UnexpectedException,
    Canceled,
    Throttled
}

public enum ResponseVerdict
{
    Accept,
    Reject,
    DontKnow
}

public class ReplicaResult
{
    public ReplicaResult(Uri replica, Response response, ResponseVerdict verdict, TimeSpan time)
    {
        Replica = replica;
        Response = response;
        Verdict = verdict;
        Time = time;
    }

    public Uri Replica { get; }
    public Response Response { get; }
    public ResponseVerdict Verdict { get; }
    public TimeSpan Time { get; }
}

public class ClusterResult
{
    public ClusterResult(ClusterResultStatus status, IList<ReplicaResult> replicaResults, Response selectedResponse, Request request)
    {
        Status = status;
        ReplicaResults = replicaResults ?? new List<ReplicaResult>();
        Request = request;
        Response = selectedResponse ?? ReplicaResults.LastOrDefault()?.Response ?? new Response(ResponseCode.Unknown);
    }

    public ClusterResultStatus Status { get; }
    public IList<ReplicaResult> ReplicaResults { get; }
    public Response Response { get; }
    public Request Request { get; }

    public static ClusterResult TimeExpired(Request request) => new(ClusterResultStatus.TimeExpired, null, Response.Timeout, request);
    public static ClusterResult ReplicasNotFound(Request request) => new(ClusterResultStatus.ReplicasNotFound, null, null, request);
    public static ClusterResult IncorrectArguments(Request request) => new(ClusterResultStatus.IncorrectArguments, null, null, request);
    public static ClusterResult UnexpectedException(Request request) => new(ClusterResultStatus.UnexpectedException, null, null, request);
    public static ClusterResult Canceled(Request request) => new(ClusterResultStatus.Canceled, null, null, request);
    public static ClusterResult Throttled(Request request) => new(ClusterResultStatus.Throttled, null, new Response(ResponseCode.TooManyRequests), request);

    public override string ToString() => $"{Status} {Response}";
}
