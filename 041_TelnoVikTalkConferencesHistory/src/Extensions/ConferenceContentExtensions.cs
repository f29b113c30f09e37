/*
 * Extracts the ids of one content type from a conference's content pairs, reading only each value
 * and ignoring the keys. A null array yields an empty array, and GetRecordings asks for the Record
 * type.
 */
using TelnoVik.Talk.ConferencesHistory.Entities;

namespace TelnoVik.Talk.ConferencesHistory.Extensions
{
    public static class ConferenceContentExtensions
    {
        public static string[] GetIds(this KeyValuePair<string, ConferenceContent>[]? content, ContentType contentType)
        {
            return content?.Where(c => c.Value.Type == contentType).Select(c => c.Value.Id).ToArray() ?? [];
        }

        public static string[] GetRecordings(this KeyValuePair<string, ConferenceContent>[]? content)
        {
            return content.GetIds(ContentType.Record);
        }
    }
}
