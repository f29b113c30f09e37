/*
 * Two storage kinds for the deep-fake detector, implicitly numbered 0 and 1.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public enum DeepFakeDetectorStorageType
    {
        S3,
        Barrel
    }
}
