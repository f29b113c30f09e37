/*
 * Reads the absolute uris for auth, contents and docflows-v2 from a root JSON service description
 * by relation name. Each property looks the relation up again on every read rather than caching
 * the uri.
 */
using System;
using KE.API.Tools.Http.Json;

namespace KE.API.ExternDocflowServiceV2
{
    public class RootServiceDescription
    {
        public RootServiceDescription(JsonServiceDescription jsonServiceDescription)
        {
            this.jsonServiceDescription = jsonServiceDescription;
        }

        public Uri AuthUri => jsonServiceDescription.GetUri(authRel);

        public Uri ContentUri => jsonServiceDescription.GetUri(contentsRel);

        public Uri DocflowUri => jsonServiceDescription.GetUri(docflowsV2Rel);

        private readonly JsonServiceDescription jsonServiceDescription;
        private const string contentsRel = "contents";
        private const string docflowsV2Rel = "docflows-v2";
        private const string authRel = "auth";
    }
}
