/*
 * Reads controlling units, either one unit by code or a filtered collection. Get resolves its own
 * rel and binds the code into it. Every Find overload passes its filters to
 * CreateCollectionGettingUri. That method binds real-only into the collection template, then adds
 * prefix and type as query parameters only when they are given. The overloads differ in which
 * filters they pass and in their realOnly default: true when a type is given, false otherwise.
 */
using System;
using Resta.UriTemplates;
using System.Collections.Generic;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.ControllingUnits.POCOs;

namespace Kontur.KELite.Api.Client.V1.ControllingUnits
{
    public class ControllingUnitsClient : IControllingUnitsClient
    {
        public ControllingUnitsClient(
            [NotNull] string controllerRelsPath,
            [NotNull] IApiClientProxy apiClientProxy,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.controllerRelsPath = controllerRelsPath ?? throw new ArgumentNullException(nameof(controllerRelsPath));
            this.apiClientProxy = apiClientProxy ?? throw new ArgumentNullException(nameof(apiClientProxy));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        public ControllingUnitDTO Get(string code)
        {
            if (code == null)
                throw new ArgumentNullException(nameof(code));

            var uri = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-controlling-unit").ToString())
                .GetResolver()
                .Bind("code", code)
                .ResolveUri();

            return apiClientProxy.Get<ControllingUnitDTO>(uri);
        }

        /// <summary>
        /// An empty or whitespace prefix passes the null check but is dropped later, so the query
        /// ends up the same as the type-only overload.
        /// </summary>
        public IEnumerable<ControllingUnitDTO> Find(ControllingUnitType type, string prefix, bool realOnly = true)
        {
            if (prefix == null)
                throw new ArgumentNullException(nameof(prefix));

            var uri = CreateCollectionGettingUri(type, prefix, realOnly);

            return apiClientProxy.Get<IEnumerable<ControllingUnitDTO>>(uri);
        }

        /// <summary>
        /// Passes null for the prefix, so no prefix parameter is added.
        /// </summary>
        public IEnumerable<ControllingUnitDTO> Find(ControllingUnitType type, bool realOnly = true)
        {
            var uri = CreateCollectionGettingUri(type, null, realOnly);

            return apiClientProxy.Get<IEnumerable<ControllingUnitDTO>>(uri);
        }

        public IEnumerable<ControllingUnitDTO> Find(string prefix, bool realOnly = false)
        {
            if (prefix == null)
                throw new ArgumentNullException(nameof(prefix));

            var uri = CreateCollectionGettingUri(null, prefix, realOnly);

            return apiClientProxy.Get<IEnumerable<ControllingUnitDTO>>(uri);
        }

        public IEnumerable<ControllingUnitDTO> Find(bool realOnly = false)
        {
            var uri = CreateCollectionGettingUri(null, null, realOnly);

            return apiClientProxy.Get<IEnumerable<ControllingUnitDTO>>(uri);
        }

        /// <summary>
        /// Example: with type null, prefix "77" and realOnly false, real-only is bound as "False"
        /// (bool.ToString) and only prefix=77 is appended.
        /// </summary>
        private Uri CreateCollectionGettingUri(ControllingUnitType? type, string prefix, bool realOnly)
        {
            var uri = new UriTemplate(serviceDescriptionUriGetter.Get(controllerRelsPath + "/get-controlling-units-collection").ToString())
                .GetResolver()
                .Bind("real-only", realOnly.ToString())
                .ResolveUri();

            if (!string.IsNullOrWhiteSpace(prefix))
                uri = uri.AddQueryParameter("prefix", prefix);

            // The type is sent as its enum name, produced by ToString.
            if (type.HasValue)
                uri = uri.AddQueryParameter("type", type.Value.ToString());

            return uri;
        }

        private readonly string controllerRelsPath;
        private readonly IApiClientProxy apiClientProxy;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;
    }
}
