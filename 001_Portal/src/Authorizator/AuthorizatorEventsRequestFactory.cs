/*
 * Builds GET requests for the two event paths, carrying the caller's AuthorizatorEventRequest
 * through SetEventsRequest and no session id.
 */
using Portal.Common;
using Portal.DataModel.Authorizator;
using Vostok.Clusterclient.Core.Model;
using Portal.ClientEx.Events;

namespace Portal.Authorizator
{
    public class AuthorizatorEventsRequestFactory
    {
        private readonly RequestBuilderFactory factory;

        public AuthorizatorEventsRequestFactory(IAuthenticationProvider provider)
        {
            factory = new RequestBuilderFactory(provider);
        }

        public Request ACLEventsRequest(AuthorizatorEventRequest request)
        {
            return BuildRequest(request, AuthorizatorPaths.ACLEvent);
        }

        public Request BindingEventsRequest(AuthorizatorEventRequest request)
        {
            return BuildRequest(request, AuthorizatorPaths.BindingEvent);
        }

        /// <summary>
        /// The two public methods differ only in the path; the builder is created without a session
        /// id, then filled from the event request and built.
        /// </summary>
        private Request BuildRequest(AuthorizatorEventRequest request, string path)
        {
            return factory.CreateRequestBuilderWithoutSessionId("GET", path)
                .SetEventsRequest(request)
                .Build();
        }
    }
}
