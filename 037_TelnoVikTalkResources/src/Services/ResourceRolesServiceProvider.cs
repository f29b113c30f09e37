/*
 * Selects, from all registered access services, the first one whose ResourceType matches the
 * requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Services
{
    public class ResourceRolesServiceProvider : IResourceRolesServiceProvider
    {
        public ResourceRolesServiceProvider(IEnumerable<IResourceRolesService> resourceRolesServices)
        {
            _resourceRolesServices = resourceRolesServices;
        }

        public IResourceRolesService GetResourceRolesService(ApiResourceType resourceType)
        {
            // The sequence is enumerated on every call. If two services share a type, the first in
            // enumeration order wins.
            var service = _resourceRolesServices.FirstOrDefault(x => x.ResourceType == resourceType);
            // A type with no registered service raises NotImplementedException instead of
            // returning null.
            if (service == null)
                throw new NotImplementedException($"Получение прав доступа для ресурса {resourceType} не реализовано");

            return service;
        }

        private readonly IEnumerable<IResourceRolesService> _resourceRolesServices;
    }
}
