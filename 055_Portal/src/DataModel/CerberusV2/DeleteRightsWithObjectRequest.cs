/*
 * Carries a service name and one Object whose rights are to be deleted, both set once through a
 * public constructor.
 */
using System;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class DeleteRightsWithObjectRequest : IServiceNameRequest
    {
        public DeleteRightsWithObjectRequest(string service, Object @object)
        {
            Service = service;
            Object = @object;
        }

        public string Service { get; }

        public Object Object { get; }
    }
}
