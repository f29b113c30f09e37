/*
 * Builds Vostok cluster-client requests for an address-directory service. Each public method
 * checks the fields it needs, then chains the shared builder factory into a method, a path under
 * fias/v1.2/, query parameters, an optional body and a version, and returns the built Request
 * without sending it. None of the requests carries a session id. Validation failures throw
 * ArgumentException before any builder is created. Several methods share a path and differ only in
 * HTTP method, body or a forced schema, such as houses with FiasHouses versus Gar.
 */
using System;
using Portal.Common;
using Portal.DataModel.Fias.Entities;
using Portal.DataModel.Fias.Entitites;
using Portal.ClientEx.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.DataModel.Fias.Requests;
using StructuralBatchItem = Portal.DataModel.Fias.Entities.StructuralBatchItem;
using GetAddressRequest = Portal.DataModel.Fias.Requests.GetAddressRequest;

namespace Portal.ClientEx.Fias
{
    internal class FiasRequestFactory
    {
        /// <summary>
        /// Holds the version segment on its own; the paths below are formed from Prefix, which
        /// already contains it.
        /// </summary>
        private const string ApiVersion = "v1.2/";
        /// <summary>
        /// Every path starts with this value, so GetRegionsRequest targets
        /// fias/v1.2/addresses/regions.
        /// </summary>
        private const string Prefix = "fias/v1.2/";

        /// <summary>
        /// Created once per factory from the given authentication provider and reused for every
        /// request.
        /// </summary>
        private readonly RequestBuilderFactory factory;

        public FiasRequestFactory(IAuthenticationProvider authProvider)
        {
            factory = new RequestBuilderFactory(authProvider);
        }

        /// <summary>
        /// Reads one address from addresses/{FiasId}. Unlike ResolveFiasIdRequest, it sends
        /// fullAddress and sends no schema.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request GetAddressRequest(GetAddressRequest request)
        {
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + $"addresses/{request.FiasId}")
                .SetVersion(request.Version)
                .AppendToQuery("fullAddress", request.FullAddress)
                .AppendToQuery("division", request.Division)
                .Build();
        }
        /// <summary>
        /// Takes the same request type as GetAddressRequest but targets
        /// addresses/structural/{FiasId}, sending schema instead of fullAddress.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request ResolveFiasIdRequest(GetAddressRequest request)
        {
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + $"addresses/structural/{request.FiasId}")
                .SetVersion(request.Version)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", request.Schema)
                .Build();
        }

        /// <summary>
        /// Looks up history by request.Id under addresses/history/aoid. Unlike most calls here, it
        /// sets no version.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request GetAddressHistoricalSnapshotRequest(GetAddressHistoricalSnapshotRequest request)
        {
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + $"addresses/history/aoid/{request.Id}").AppendToQuery("fullAddress", request.FullAddress).AppendToQuery("division", request.Division).Build();
        }

        public Vostok.Clusterclient.Core.Model.Request DecodeAoGuidsRequest(DecodeAOGuidsRequest request)
        {
            // A null or empty AOGuids array throws here, so no request with an empty body is ever
            // built.
            if (request.AOGuids == null || request.AOGuids.Length == 0)
            {
                throw new ArgumentException("AOGuids must be specified");
            }

            // The guid array itself is the POST body, not wrapped in an object.
            return factory.CreateRequestBuilderWithoutSessionId("POST", Prefix + "addresses/aoguids")
                .SetBody(request.AOGuids)
                .SetVersion(request.Version)
                .AppendToQuery("actual", request.Actual)
                .AppendToQuery("fullAddress", request.FullAddress)
                .AppendToQuery("division", request.Division)
                .Build();

        }

        /// <summary>
        /// The schema is fixed to FiasHouses whatever the request holds.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request GetHouseInfoRequest(GetHouseInfoRequest request)
        {
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + $"houses/{request.FiasId}")
                .SetVersion(request.Version)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", FiasSchema.FiasHouses)
                .Build();
        }

        /// <summary>
        /// Identical to GetHouseInfoRequest except that the schema is fixed to Gar.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request GetGarHouseInfoRequest(GetHouseInfoRequest request)
        {
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + $"houses/{request.FiasId}")
                .SetVersion(request.Version)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", FiasSchema.Gar)
                .Build();
        }

        public Vostok.Clusterclient.Core.Model.Request SearchStructuredAddressRequest(SearchStructuredAddressRequest request)
        {
            // Address text is required; null and empty both throw.
            if (string.IsNullOrEmpty(request.Address))
            {
                throw new ArgumentException("Address must be specified");
            }

            // Query names do not always match property names: MinLevel is sent as level and
            // RemoveAbbreviations as removeAbbreviation.
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "addresses/resolve")
                .AppendToQuery("address", request.Address)
                .SetVersion(request.Version)
                .AppendToQuery("actual", request.Actual)
                .AppendToQuery("removeAbbreviation", request.RemoveAbbreviations)
                .AppendToQuery("level", request.MinLevel)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", request.Schema)
                .Build();
        }

        public Vostok.Clusterclient.Core.Model.Request SearchAddressByZipCodeRequest(SearchAddressesByZipCode request)
        {

            // The code becomes a path segment through ToString; for example, code 101000 gives
            // fias/v1.2/addresses/postal/101000.
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "addresses/postal/" + request.Code.ToString())
                .SetVersion(request.Version)
                .AppendToQuery("actual", request.Actual)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("division", request.Division)
                .Build();
        }

        public Vostok.Clusterclient.Core.Model.Request SearchAddressRequest(SearchAddressRequest request)
        {
            // The fixed query is built first; levels are added afterwards because their count
            // varies.
            var builder = factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "addresses")
                .SetVersion(request.Version)
                .AppendToQuery("prefix", request.Prefix)
                .AppendToQuery("fullAddress", request.FullAddress)
                .AppendToQuery("directParent", request.DirectParent)
                .AppendToQuery("actual", request.Actual)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("parentFiasId", request.ParentFiasId);

            if (request.Level != null)
            {
                // Adds one level[] parameter per element, so levels 1 and 3 add two parameters
                // with those values. A null list adds none.
                foreach (var i in request.Level)
                {
                    builder.AppendToQuery("level[]", i);
                }
            }

            return builder.Build();
        }

        /// <summary>
        /// Prefix is required, and the schema is fixed to FiasHouses regardless of the request.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request SearchHouseInfoRequest(SearchHouseInfoRequest request)
        {
            if (string.IsNullOrEmpty(request.Prefix))
            {
                throw new ArgumentException("Prefix must be specified");
            }

            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "houses")
                .SetVersion(request.Version)
                .AppendToQuery("prefix", request.Prefix)
                .AppendToQuery("parentFiasId", request.ParentFiasId)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", FiasSchema.FiasHouses)
                .AppendToQuery("suggestUnknownParts", request.SuggestUnknownParts)
                .Build();
        }

        /// <summary>
        /// Same as SearchHouseInfoRequest except that the schema is forced to Gar.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request SearchGarHouseInfoRequest(SearchHouseInfoRequest request)
        {
            if (string.IsNullOrEmpty(request.Prefix))
            {
                throw new ArgumentException("Prefix must be specified");
            }

            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "houses")
                .SetVersion(request.Version)
                .AppendToQuery("prefix", request.Prefix)
                .AppendToQuery("parentFiasId", request.ParentFiasId)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", FiasSchema.Gar)
                .AppendToQuery("suggestUnknownParts", request.SuggestUnknownParts)
                .Build();
        }

        /// <summary>
        /// Requires at least one address. The array is the POST body, and VerifyUnknownLevel goes
        /// through AppendToQueryMany as a multi-valued parameter.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request VerifyRequest(VerificationRequest request)
        {
            if (request.Addresses == null || request.Addresses.Length == 0)
            {
                throw new ArgumentException("Addresses must be specified");
            }

            return factory.CreateRequestBuilderWithoutSessionId("POST", Prefix + "verify")
                .SetBody(request.Addresses)
                .SetVersion(request.Version)
                .AppendToQuery("actual", request.Actual)
                .AppendToQuery("directParent", request.DirectParent)
                .AppendToQuery("search", request.Search)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", request.Schema)
                .AppendToQueryMany("verifyUnknownLevel", request.VerifyUnknownLevel)
                .Build();
        }

        /// <summary>
        /// Requires a prefix. Only prefix and limit are sent, with no version or division.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request SearchCountryRequest(SearchCountryRequest request)
        {
            if (string.IsNullOrEmpty(request.Prefix))
            {
                throw new ArgumentException("Prefix must be specified");
            }

            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "countries")
                .AppendToQuery("prefix", request.Prefix)
                .AppendToQuery("limit", request.Limit)
                .Build();
        }

        /// <summary>
        /// Takes no input and builds a plain GET for the region list.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request GetRegionsRequest()
        {
            var builder = factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "addresses/regions");
            return builder.Build();
        }

        public Vostok.Clusterclient.Core.Model.Request ResolveRequest(ResolveRequest request)
        {
            // At least one address is required before anything is built.
            if (request.Addresses == null || request.Addresses.Length == 0)
            {
                throw new ArgumentException("Addresses must be specified");
            }

            // Addresses are wrapped in an anonymous object, so the body has an Addresses member
            // instead of being a bare array as in VerifyRequest. model_id goes in the query.
            return factory.CreateRequestBuilderWithoutSessionId("POST", Prefix + "resolve")
                .AppendToQuery("model_id", request.ModelId)
                .SetBody(new { request.Addresses })
                .SetVersion(request.Version)
                .AppendToQuery("division", request.Division)
                .Build();
        }

        public Vostok.Clusterclient.Core.Model.Request HeuristicResolveRequest(HeuristicResolveRequest request)
        {
            if (request.Addresses == null || request.Addresses.Length == 0)
            {
                throw new ArgumentException("Addresses must be specified");
            }

            // The whole request object, version included, becomes the body, and Version is also
            // applied through SetVersion.
            return factory.CreateRequestBuilderWithoutSessionId("POST", Prefix + "heuristic/resolve")
                .SetBody(request)
                .SetVersion(request.Version)
                .Build();
        }

        /// <summary>
        /// Sends free-text birth-place data as the address query parameter; null or empty text
        /// throws first.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request ParseBirthPlaceRequest(BirthPlaceRequest request)
        {
            if (string.IsNullOrEmpty(request.Address))
            {
                throw new ArgumentException("Address must be specified");
            }

            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "heuristic/birthPlaceParser")
                .AppendToQuery("address", request.Address)
                .Build();
        }

        /// <summary>
        /// Null or empty input throws. Otherwise the codes are sent in a body object with a codes
        /// member.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request GetFiasCodesByKladrCodeRequest(string[] codes)
        {
            if (codes == null || codes.Length == 0)
            {
                throw new ArgumentException("Codes must be specified");
            }

            return factory.CreateRequestBuilderWithoutSessionId("POST", Prefix + "addresses/codes")
                .SetBody(new { codes })
                .Build();
        }

        /// <summary>
        /// No prefix check and no version, unlike SearchHouseInfoRequest, which requires a prefix.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request SearchRoomInfoRequest(SearchRoomInfoRequest request)
        {

            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "rooms")
                .AppendToQuery("prefix", request.Prefix)
                .AppendToQuery("parentFiasId", request.ParentFiasId)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("suggestUnknownParts", request.SuggestUnknownParts)
                .Build();
        }
        /// <summary>
        /// The id becomes a path segment via ToString; only the version is added.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request GetRoomInfoRequest(GetRoomInfoRequest request)
        {

            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "rooms/" + request.FiasId.ToString())
                .SetVersion(request.Version)
                .Build();
        }

        /// <summary>
        /// Like the room search, no prefix check is made, but division is sent.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request SearchSteadInfoRequest(SearchSteadInfoRequest request)
        {
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "steads")
                .AppendToQuery("prefix", request.Prefix)
                .AppendToQuery("parentFiasId", request.ParentFiasId)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("division", request.Division)
                .Build();
        }

        /// <summary>
        /// Targets steads/{FiasId} and adds version and division.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request GetSteadInfoRequest(GetSteadInfoRequest request)
        {
            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "steads/" + request.FiasId.ToString())
                .SetVersion(request.Version)
                .AppendToQuery("division", request.Division)
                .Build();
        }

        /// <summary>
        /// Free-text address search sent as a GET. It is the only search here that sends
        /// NormalizeAbbreviations, under the key normalizeAbbr.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request SearchFullAddressRequest(SearchFullAddressRequest request)
        {

            return factory.CreateRequestBuilderWithoutSessionId("GET", Prefix + "addresses/search")
                .AppendToQuery("address", request.Address)
                .AppendToQuery("level", request.MinLevel)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("actual", request.Actual)
                .AppendToQuery("onlySuggest", request.OnlySuggest)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", request.Schema)
                .AppendToQuery("suggestUnknownParts", request.SuggestUnknownParts)
                .AppendToQuery("searchSteads", request.SearchSteads)
                .AppendToQuery("parentFiasId", request.ParentFiasId)
                .AppendToQuery("fullAddress", request.FullAddress)
                .AppendToQuery("saveOriginalDivision", request.SaveOriginalDivision)
                .AppendToQuery("normalizeAbbr", request.NormalizeAbbreviations)
                .Build();
        }

        /// <summary>
        /// Same path as SearchFullAddressRequest, but sent as a POST with the structured address in
        /// the body instead of an address query parameter. It adds suggestUnknownLevel as a
        /// multi-valued parameter and does not send normalizeAbbr.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request SearchStructuralFullAddressRequest(SearchStructuralFullAddressRequest request)
        {
            return factory.CreateRequestBuilderWithoutSessionId("POST", Prefix + "addresses/search")
                .SetBody(request.Address)
                .AppendToQuery("level", request.MinLevel)
                .AppendToQuery("limit", request.Limit)
                .AppendToQuery("actual", request.Actual)
                .AppendToQuery("onlySuggest", request.OnlySuggest)
                .AppendToQuery("division", request.Division)
                .AppendToQuery("schema", request.Schema)
                .AppendToQuery("suggestUnknownParts", request.SuggestUnknownParts)
                .AppendToQuery("searchSteads", request.SearchSteads)
                .AppendToQuery("parentFiasId", request.ParentFiasId)
                .AppendToQuery("fullAddress", request.FullAddress)
                .AppendToQuery("saveOriginalDivision", request.SaveOriginalDivision)
                .AppendToQueryMany("suggestUnknownLevel", request.SuggestUnknownLevel)
                .Build();
        }

        /// <summary>
        /// Sends the address list as the POST body without the emptiness check that VerifyRequest
        /// and ResolveRequest make.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request SearchStructuralAddressesBatchRequest(SearchStructuralAddressesBatchRequest request)
        {

            return factory.CreateRequestBuilderWithoutSessionId("POST", Prefix + "addresses/structural/batch")
                .SetBody(request.Addresses)
                .SetVersion(request.Version)
                .AppendToQuery("schema", request.Schema)
                .AppendToQuery("division", request.Division)
                .Build();
        }
    }
}
