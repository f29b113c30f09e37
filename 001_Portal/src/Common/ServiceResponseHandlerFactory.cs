/*
 * Maps each supported service type to the handler that turns its unmapped responses into results.
 * PredictorClient, for example, takes its handler in its constructor.
 */
using System;
using System.Collections.Generic;
using Portal.Auth;
using Portal.BillingAccounts;

namespace Portal.Common
{
    internal static class ServiceResponseHandlerFactory
    {
        /// <summary>
        /// The instances are static and shared by every client of a service, so a handler must keep
        /// no per-request state. Several types use the same handler class, but each entry gets its
        /// own instance. A repeated key would make the initializer throw and fail the type's static
        /// initialization.
        /// </summary>
        private static readonly Dictionary<ServiceType, IServiceResponseHandler> handlers = new Dictionary<ServiceType, IServiceResponseHandler>
        {
            { ServiceType.Addresses, new DefaultServiceResponseHandler() },
            { ServiceType.Fias, new DefaultServiceResponseHandler() },
            { ServiceType.Requisites, new DefaultServiceResponseHandler() },
            { ServiceType.Certificates, new DefaultServiceResponseHandler() },
            { ServiceType.Authorizator, new DefaultServiceResponseHandler() },
            { ServiceType.Permissions, new ClientEx.Permissions.PermissionsServiceResponseHandler() },
            { ServiceType.BillingAccounts, new AccountsServiceResponseHandler() },
            { ServiceType.Auth, new AuthServiceResponseHandler() },
            { ServiceType.Predictor, new PredictorServiceResponseHandler() },
            { ServiceType.ApiKeyResolver, new DefaultServiceResponseHandler() },
            { ServiceType.Events, new DefaultServiceResponseHandler() },
            { ServiceType.Sessions, new AuthServiceResponseHandler() },
            { ServiceType.Cerberus, new DefaultServiceResponseHandler() },
            { ServiceType.Enigma, new Enigma.Client.EnigmaResponseHandler() },
            { ServiceType.Invites, new DefaultServiceResponseHandler() },
            { ServiceType.Heracles, new DefaultServiceResponseHandler() }
        };

        public static IServiceResponseHandler HandlerFor(ServiceType serviceType)
        {
            if (!handlers.TryGetValue(serviceType, out var handler))
            {
                // An unmapped service type fails here, when the handler is requested, rather than
                // later when a response arrives.
                throw new NotSupportedException($"{serviceType} is not supported.");
            }

            return handler;
        }
    }
}
