/*
 * Builds requests for sender configurations under invites/v1.1/manage/configurations; every call
 * except the list addresses one configuration by name. Create, patch, get and delete share one
 * path and differ only in method: PUT, POST, GET and DELETE. Restore and permanent deletion post
 * to suffixed paths, and the list call sends paging as query parameters. The session id is
 * optional and defaults to null, and permanent deletion always passes null.
 */
using Portal.Common;
using Portal.DataModel.Invites;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Invites
{
    internal class SenderConfigurationsRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public SenderConfigurationsRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request CreateConfiguration(CreateSenderConfigurationRequest request, string sessionId = null)
        {
            // The path name comes from request.Name, and the same request object is also set as
            // the body.
            var builder = 
                builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Put, InvitesPaths.ConcreteConfiguration(request.Name), sessionId);
            builder.SetBody(request);
            return builder.Build();
        }
        
        public Request PatchConfiguration(PatchSenderConfigurationRequest request, string sessionId = null)
        { 
            // POST on the configuration path patches, while PUT on the same path in
            // CreateConfiguration creates.
            var builder = 
                builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.ConcreteConfiguration(request.Name), sessionId);
            builder.SetBody(request);
            return builder.Build();
        }

        public Request GetConfiguration(string name, string sessionId = null)
        {
            var builder = 
                builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Get, InvitesPaths.ConcreteConfiguration(name), sessionId);
            return builder.Build();
        }
        
        public Request RestoreConfiguration(string name, string sessionId = null)
        {
            var builder = 
                builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.RestoreConfiguration(name), sessionId);
            return builder.Build();
        }
        
        public Request DeleteConfiguration(string name, string sessionId = null)
        {
            var builder = 
                builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Delete, InvitesPaths.ConcreteConfiguration(name), sessionId);
            return builder.Build();
        }
        
        public Request PermanentlyDeleteConfiguration(string name)
        {
            // Takes no session id parameter and always passes null.
            var builder = 
                builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.PermanentlyDeleteConfiguration(name), null);
            return builder.Build();
        }

        public Request GetConfigurations(GetSenderConfigurationsRequest request, string sessionId = null)
        {
            // All three query parameters are appended on every call, so ignore-deleted is sent
            // whatever its value.
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Get, InvitesPaths.Configurations, sessionId)
                .AppendToQuery("skip", request.Skip)
                .AppendToQuery("take", request.Take)
                .AppendToQuery("ignore-deleted", request.IgnoreDeletedConfigurations);
            return builder.Build();
        }
    }
}
