/*
 * Immutable value pairing an accept link with a decline link, set once by the constructor and
 * exposed through read-only properties.
 */
namespace Portal.DataModel.Invites
{
    public struct AcceptAndDeclineLinkPair
    {
        private readonly string acceptLink;
        private readonly string declineLink;

        public AcceptAndDeclineLinkPair(string acceptLink, string declineLink)
        {
            this.acceptLink = acceptLink;
            this.declineLink = declineLink;
        }

        public string AcceptLink => acceptLink;
        public string DeclineLink => declineLink;
    }
}
