/*
 * URN states for a check task: executing, completed and failed.
 */
namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public static class CheckStates
    {
        public const string Executing = "urn:check:executing";
        public const string Completed = "urn:check:completed";
        public const string Failed = "urn:check:failed";
    }
}
