/*
 * Extension methods that add cerberus query parameters to a RequestBuilder, used by the request
 * factories in this namespace. Each method returns the builder it was given, so the calls can be
 * chained. Single values go through AppendToQuery. List values go through AppendToQueryMany after
 * duplicates are removed.
 */
using System.Linq;
using Portal.ClientEx.Common.ClusterClient;
using Portal.DataModel;
using Portal.DataModel.Cerberus;
using Portal.DataModel.CerberusV2;

namespace Portal.CerberusV2;

internal static class RequestBuilderExtensions
{
    public static RequestBuilder AppendPrincipal(this RequestBuilder builder, Principal principal)
    {
        // A null principal leaves the builder unchanged. Otherwise the lowercased principal-type
        // is added, followed by principal-id.
        return principal == null ? builder : builder.AppendPrincipalType(principal.Type).AppendToQuery("principal-id", principal.Id);
    }

    public static RequestBuilder AppendService(this RequestBuilder builder, IServiceNameRequest request)
    {
        return builder.AppendToQuery("service", request.Service);
    }

    public static RequestBuilder AppendCerberusTarget(this RequestBuilder builder, ICerberusTargetRequest request)
    {
        // The type is appended before the id is resolved, so for an unsupported type the builder
        // already holds cerberus-target-type when the exception is thrown.
        builder.AppendToQuery("cerberus-target-type", request.CerberusTarget.Type);

        // Only object targets are supported. The cast assumes that a target whose type is Object
        // is a CerberusObjectId and would fail otherwise.
        var id = request.CerberusTarget.Type switch
        {
            CerberusTargetType.Object => ((CerberusObjectId)request.CerberusTarget).Id.ToString(),
            _ => throw new System.ArgumentOutOfRangeException($"Unsupported request with cerberus target type {request.CerberusTarget.Type}")
        };
        builder.AppendToQuery("cerberus-target-id", id);
        return builder;
    }

    [System.Obsolete("Используйте перегрузку AppendExternalTarget с IExternalTargetRequest новой версии")]
    public static RequestBuilder AppendExternalTarget(this RequestBuilder builder, IExternalTargetRequest request)
    {
        // Obsolete overload for the older IExternalTargetRequest; it writes the same
        // external-target-type parameter as the V2_2 overload below.
        return builder.AppendToQuery("external-target-type", request.ExternalTargetType);
    }
    public static RequestBuilder AppendExternalTarget(this RequestBuilder builder, DataModel.CerberusV2_2.Requests.Integrations.IExternalTargetRequest request)
    {
        return builder.AppendToQuery("external-target-type", request.ExternalTargetType);
    }

    public static RequestBuilder AppendRole(this RequestBuilder builder, string role)
    {
        return builder.AppendToQuery("role", role);
    }

    public static RequestBuilder AppendPagination(this RequestBuilder builder, IPaginationRequest request)
    {
        // take is added before skip, so take 50 and skip 100 appear as take=50 then skip=100.
        builder.AppendToQuery("take", request.Take);
        builder.AppendToQuery("skip", request.Skip);

        return builder;
    }

    public static RequestBuilder AppendPrincipalType(this RequestBuilder builder, PrincipalType? type)
    {
        // The enum name is lowercased. A null type passes null as the value to AppendToQuery.
        return builder.AppendToQuery("principal-type", type?.ToString().ToLowerInvariant());
    }

    public static RequestBuilder AppendPrincipalTypes(this RequestBuilder builder, System.Collections.Generic.List<PrincipalType> types)
    {
        // For a null list the null-conditional gives null, and null > 0 is false, so nothing is
        // added. Duplicates are removed first, so a list A, A, B sends two principal-type values.
        if (types?.Count > 0)
        {
            builder.AppendToQueryMany("principal-type", types.Distinct());
        }

        return builder;
    }

    public static RequestBuilder AppendPrincipalTypeRestrictions(this RequestBuilder builder, System.Collections.Generic.List<ServicePrincipalTypeRestrictions> restrictions)
    {
        if (restrictions?.Count > 0)
        {
            // Distinct uses ServicePrincipalTypeRestrictions' own equality, so only items that
            // type treats as equal are collapsed. A null or empty list adds nothing.
            builder.AppendToQueryMany("principal-type-restrictions", restrictions.Distinct());
        }

        return builder;
    }
}
