/*
 * Defines two public string constants shared by name across code.
 */
namespace TelnoVik.Talk.Recordings
{
    public class RecordingsConstants
    {
        /// <summary>
        /// Const values are copied into calling assemblies, so changes require rebuilding them.
        /// </summary>
        public const string RoleModelFlagName = "RecordingsRoleModel";
        public const string RecorderParticipantName = "recorder";
    }
}
