/*
 * Gives any object a ToJson call that hands it to SessionCommandSerializer.Serialize.
 */
using TelnoVik.Talk.ConferenceTools.Session;

namespace TelnoVik.Talk.ConferenceTools.Extensions
{
    public static class JsonExtensions
    {
        public static string ToJson(this object obj)
        {
            return SessionCommandSerializer.Serialize(obj);
        }
    }
}
