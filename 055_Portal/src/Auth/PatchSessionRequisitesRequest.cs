/*
 * Pairs a Sid with the PatchContent to apply to that session's requisites. The constructor stores
 * both without checks, and both stay settable afterward.
 */
using Portal.Requisites;

namespace Portal.Auth
{
    public class PatchSessionRequisitesRequest
    {
        public PatchSessionRequisitesRequest(string sid, PatchContent content)
        {
            Sid = sid;
            Content = content;
        }

        public string Sid { get; set; }
        public PatchContent Content { get; set; }
    }
}
