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

