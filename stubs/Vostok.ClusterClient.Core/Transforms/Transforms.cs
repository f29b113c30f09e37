// Stand-in for Vostok.ClusterClient.Core (not served by any registry): request/response transforms
// applied by the cluster client to every request and every replica response.
using Vostok.Clusterclient.Core.Model;

namespace Vostok.Clusterclient.Core.Transforms;

public interface IRequestTransform
{
    Request Transform(Request request);
}

public interface IResponseTransform
{
    Response Transform(Response response);
}

public class AdHocRequestTransform : IRequestTransform
{
    private readonly Func<Request, Request> transform;

    public AdHocRequestTransform(Func<Request, Request> transform) => this.transform = transform;

    public Request Transform(Request request) => transform(request);
}

public class AdHocResponseTransform : IResponseTransform
{
    private readonly Func<Response, Response> transform;

    public AdHocResponseTransform(Func<Response, Response> transform) => this.transform = transform;

    public Response Transform(Response response) => transform(response);
}
