/*
 * Builds the Request objects for invite operations through one RequestBuilderFactory holding the
 * auth provider. Most methods attach the caller's session id and send either no body or a JSON
 * body. MarkInviteAsProcessed uses the builder without a session id. The accept, complete and
 * decline calls pass a null session id and carry the invite key in the query string. Several
 * methods send an anonymous object instead of the request, so fields already in the path are not
 * repeated in the body.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Invites;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Invites
{
    internal class InvitesRequestFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public InvitesRequestFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request CreateInvite(CreateInviteRequest request, string sessionId)
        {
            // Email creation uses PUT, while phone and batch creation below use POST on their own
            // paths.
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Put, InvitesPaths.CreateInviteByEmailPath, sessionId);
            builder.SetBody(request);
            return builder.Build();
        }
		
        public Request CreateInviteByPhone(CreateInviteByPhoneRequest request, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.CreateInviteByPhonePath, sessionId);
            builder.SetBody(request);
            return builder.Build();
        }

        public Request BatchCreateInviteByEmailSync(BatchCreateInviteByEmailSyncRequest request, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.BatchCreateInviteByEmailSync, sessionId);
            builder.SetBody(request);
            return builder.Build();
        }

        public Request GetInvite(Guid id, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Get, InvitesPaths.GetInvitePath(id), sessionId);
            return builder.Build();
        }

        public Request GetInviteLinks(GetUserInviteLinksRequest request, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.GetInviteLinksPath, sessionId);
            builder.SetBody(request);
            return builder.Build();
        }
        
        /// <summary>
        /// Deletion targets /manage/invites/{id}, not the /manage/mails/{id} path used by get,
        /// cancel and patch.
        /// </summary>
        public Request DeleteInvite(Guid id, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Delete, InvitesPaths.DeleteInvite(id), sessionId);
            return builder.Build();
        }
        
        public Request CancelInvite(Guid id, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.CancelInvitePath(id), sessionId);
            return builder.Build();
        }
        
        /// <summary>
        /// This overload posts to the resend path with no body.
        /// </summary>
        public Request ResendInvite(Guid id, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.ResendInvite(id), sessionId);
            return builder.Build();
        }
        
        public Request ResendInvite(ResendInviteRequest request, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.ResendInvite(request.InviteId), sessionId);
            // Only UpdateExpiration and IpAddress are serialized, since InviteId is already in the
            // path. The anonymous type takes its property names from these members.
            builder.SetBody(new {request.UpdateExpiration, request.IpAddress});
            return builder.Build();
        }

        public Request PatchInviteContext(PatchInviteContextRequest request, string sessionId)
        {
            // PATCH comes from HttpMethodExtensions. The body is limited to the four change
            // members, so InviteId appears only in the path.
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethodExtensions.Patch, InvitesPaths.PatchInviteContextPath(request.InviteId), sessionId);
            builder.SetBody(
                new
                {
                    request.Updates,
                    request.Deletes,
                    request.AttachmentsUpdates,
                    request.SendAfterPatch,
                });
            
            return builder.Build();
        }

        public Request MarkInviteAsProcessed(Guid id)
        {
            // The only invite request in this class built without a session id.
            var builder = builderFactory.CreateRequestBuilderWithoutSessionId(HttpMethods.Post, InvitesPaths.MarkAsProcessed(id));
            return builder.Build();
        }
		
        public Request MarkAsAccepted(Guid id, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Post, InvitesPaths.MarkAsAccepted(id), sessionId);
            return builder.Build();
        }

        public Request AcceptInvite(string inviteKey)
        {
            // No session is passed; the invite key is the only input and goes into the invitekey
            // query parameter.
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Get, InvitesPaths.AcceptInvitePath, null)
                .AppendToQuery("invitekey", inviteKey);
            return builder.Build();
        }
		
        public Request CompleteInvite(string inviteKey)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Get, InvitesPaths.CompleteInvitePath, null)
                .AppendToQuery("invitekey", inviteKey);
            return builder.Build();
        }
		
        public Request DeclineInvite(string inviteKey)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Get, InvitesPaths.DeclineInvitePath, null)
                .AppendToQuery("invitekey", inviteKey);
            return builder.Build();
        }
        
        public Request SearchInvites(SearchInvitesRequest request, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId(HttpMethods.Get, InvitesPaths.SearchInvitesPath, sessionId);
            // skip and take are always sent. Every other parameter is appended only when set, so a
            // null Filter, a null SortDirection, or an empty SortBy or sender name leaves it out.
            builder.AppendToQuery("skip", request.Skip).
                AppendToQuery("take", request.Take);
            if (request.Filter != null)
                builder.AppendToQuery("filter", request.Filter.ToString());
            if (!string.IsNullOrEmpty(request.SortBy))
                builder.AppendToQuery("sort-by", request.SortBy);
            if (request.SortDirection != null)
                builder.AppendToQuery("sort-direction", request.SortDirection == SortDirection.Asc ? "asc" : "desc");
            if (!string.IsNullOrEmpty(request.SenderConfigurationName))
                builder.AppendToQuery("sender", request.SenderConfigurationName);
            return builder.Build();
        }
    }
}
