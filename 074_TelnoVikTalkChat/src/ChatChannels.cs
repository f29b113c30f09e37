/*
 * Names the two shared channel ids and tells, by exact case-sensitive comparison, whether a
 * channel id is one of them.
 */
namespace TelnoVik.Talk.Chat
{
    public static class ChatChannels
    {
        public const string General = "general";
        public const string Questions = "questions";

        public static bool IsCommon(string channelId)
        {
            return channelId == General || channelId == Questions;
        }
    }
}
