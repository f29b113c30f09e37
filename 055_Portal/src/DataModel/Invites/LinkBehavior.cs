/*
 * Holds a redirect-processed flag and an auth customization string carried by invites.
 */
namespace Portal.DataModel.Invites
{
    public class LinkBehavior
    {
        public bool RedirectProcessed { get; set; }
        public string AuthCustomization { get; set; }
    }
}
