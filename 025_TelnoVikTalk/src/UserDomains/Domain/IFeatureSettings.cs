/*
 * Contract for a feature: availability, a user-set enabled flag, and whether both hold together.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public interface IFeatureSettings
    {
        bool Available { get; }
        bool Enabled { get; }
        bool IsActive { get; }

        void Modify(bool enabled);
    }
}
