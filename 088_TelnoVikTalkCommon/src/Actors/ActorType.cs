/*
 * Kinds of actor. Unknown is 0, so an unset value reads as Unknown.
 */
namespace TelnoVik.Talk.Common.Actors
{
    public enum ActorType
    {
        Unknown,
        Anonymous,
        FullAnonymous,
        Application,
        Internal,
        InternalClient,
        User,
    }
}
