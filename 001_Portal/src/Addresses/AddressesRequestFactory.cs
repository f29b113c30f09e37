// Request builder of the addresses client, which the first commit constructs but does not hold;
// written from AddressesClient and AddressesRequestBuilderExtensions.
using System;
using Portal.Addresses;
using Portal.Common;
using Portal.DataModel;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Addresses
{
    /// <summary>
    /// One method per addresses operation, each returning a ready Vostok Request;
    /// AddressesRequestFactory builds every one through CreateRequestBuilderWithoutSessionId.
    /// </summary>
    public interface IAddressesRequestsFactory
    {
        Request CountriesRequest(CountriesRequest request);
        Request SuggestByFiasRequest(SuggestByFiasRequest request);
        Request VerificationRequest(VerificationRequest request);
        Request VerificationPackRequest(VerificationPackRequest request);
        Request DecodeByAoIdRequest(Guid aoid);
        Request DecodeByFiasRequest(DecodeByFiasRequest request);
        Request DecodeByFiasPackRequest(DecodeByFiasPackRequest request);
        Request ResolveRequest(ResolveRequest request);
        Request ResolvePackRequest(ResolvePackRequest request);
    }

    /// <summary>
    /// Reads go out as GET with query parameters, packs and verifications as POST with a JSON body.
    /// </summary>
    internal class AddressesRequestFactory : IAddressesRequestsFactory
    {
        /// <summary>
        /// Paths are joined by plain concatenation, so the trailing slash matters: Prefix +
        /// "countries" gives "addresses/v1/countries", while without the slash it would give
        /// "addresses/v1countries".
        /// </summary>
        private const string Prefix = "addresses/v1/";
        private readonly RequestBuilderFactory builderFactory;

        /// <summary>
        /// The auth provider goes into the builder factory once, and all nine requests share that
        /// factory and so that provider.
        /// </summary>
        public AddressesRequestFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        /// <summary>
        /// Only this method reads its request through ?., so a null request still builds a GET to
        /// countries with null passed for prefix and limit; most other methods read request members
        /// directly and throw on null.
        /// </summary>
        public Request CountriesRequest(CountriesRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Get, Prefix + "countries")
                .AppendToQuery("prefix", request?.Prefix)
                .AppendToQuery("limit", request?.Limit)
                .Build();

        /// <summary>
        /// Its query parameters come from the SetSuggestByFiasRequest extension, not from
        /// AppendToQuery calls here.
        /// </summary>
        public Request SuggestByFiasRequest(SuggestByFiasRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Get, Prefix + "suggest/fias")
                .SetSuggestByFiasRequest(request)
                .Build();

        /// <summary>
        /// Only request.Address becomes the body; the version is set separately by SetVersion, and
        /// no other member of the request is sent.
        /// </summary>
        public Request VerificationRequest(VerificationRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Post, Prefix + "verify")
                .SetVersion(request)
                .SetBody(request.Address)
                .Build();

        public Request VerificationPackRequest(VerificationPackRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Post, Prefix + "verify/pack")
                .SetVersion(request)
                .SetBody(request.Addresses)
                .Build();

        /// <summary>
        /// The Guid is appended in its default 36-character hyphenated form, and unlike the other
        /// decode requests no SetVersion call is made.
        /// </summary>
        public Request DecodeByAoIdRequest(Guid aoid) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Get, Prefix + "decode/aoid/" + aoid).Build();

        /// <summary>
        /// request.Code is concatenated into the path as given, so this method passes whatever
        /// characters it holds straight into the URL path.
        /// </summary>
        public Request DecodeByFiasRequest(DecodeByFiasRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Get, Prefix + "decode/fias/" + request.Code)
                .SetVersion(request)
                .Build();

        public Request DecodeByFiasPackRequest(DecodeByFiasPackRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Post, Prefix + "decode/fias/pack")
                .SetVersion(request)
                .SetBody(request.Codes)
                .Build();

        /// <summary>
        /// Unlike verify, resolving one address is a GET, so the address text travels in the query
        /// rather than in a body.
        /// </summary>
        public Request ResolveRequest(ResolveRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Get, Prefix + "resolve")
                .AppendToQuery("address", request.Address)
                .AppendToQuery("modelId", request.ModelId)
                .SetVersion(request)
                .Build();

        /// <summary>
        /// The pack form keeps modelId in the query while the addresses go in the body.
        /// </summary>
        public Request ResolvePackRequest(ResolvePackRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId(RequestMethods.Post, Prefix + "resolve/pack")
                .AppendToQuery("modelId", request.ModelId)
                .SetVersion(request)
                .SetBody(request.Addresses)
                .Build();
    }
}
