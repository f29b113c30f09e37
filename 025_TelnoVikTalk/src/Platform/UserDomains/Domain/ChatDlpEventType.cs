/*
 * Chat event kinds for DLP, with explicit values 1 to 6.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public enum ChatDlpEventType
    {
        EntityCreated = 1,
        InviteSent = 2,
        UserJoined = 3,
        FileSent = 4,
        MessageSent = 5,
        UserLeft = 6
    }
}
