/*
 * Picks the access service for a resource type from all injected implementations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Services
{
    [PublicAPI]
    public class ResourceAccessServiceProvider : IResourceAccessServiceProvider
    {
        public ResourceAccessServiceProvider(IEnumerable<IResourceAccessService> resourceAccessServices)
        {
            _resourceAccessServices = resourceAccessServices;
        }

        private readonly IEnumerable<IResourceAccessService> _resourceAccessServices;

        public IResourceAccessService GetResourceAccessService(ApiResourceType resourceType)
        {
            // The first service whose ResourceType matches is returned, so a second service for
            // the same type is never reached. The injected sequence is searched again on every
            // call. When nothing matches, a NotImplementedException reports that access retrieval
            // for that type is not implemented.
            var resourceAccessService = _resourceAccessServices.FirstOrDefault(x => x.ResourceType == resourceType);
            return resourceAccessService ?? throw new NotImplementedException($"Получение прав доступа для ресурса {resourceType} не реализовано");
        }
    }
}
