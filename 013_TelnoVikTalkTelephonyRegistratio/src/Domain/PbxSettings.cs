/*
 * Connection settings for an external PBX; every property is init-only, so values stay fixed after
 * construction.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public class PbxSettings
    {
        [UsedImplicitly] public string Domain { get; [UsedImplicitly] init; }
        [UsedImplicitly] public string ServerAddress { get; [UsedImplicitly] init; } = null;
        public string Username { get; init; }
        public string Password { get; init; }
        /// <summary>
        /// Off unless set explicitly.
        /// </summary>
        public bool EnableSetNumberFrom { get; init; } = false;
    }
}
