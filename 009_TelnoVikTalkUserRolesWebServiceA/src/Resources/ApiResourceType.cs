/*
 * Enumerates resource kinds as integer-backed values.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api.Resources
{
    public enum ApiResourceType
    {
        None,
        
        Whiteboard,
        
        Note,
        
        Presentation,
        
        Recording,

        ConferenceHistory,

        /// <summary>
        /// The explicit value skips 6; ConferenceHistory is 5, so ExternalRecording becomes 8.
        /// </summary>
        Topic = 7,

        ExternalRecording,
    }
}
