/*
 * The options half of the deep-fake detector feature: the enabled flag, notification timestamps
 * and storage type. Both constructors leave Notifications as a non-null object unless one is
 * passed in, and CreateDefault gives a disabled feature with S3 storage.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DeepFakeDetectorFeatureOptions : FeatureOptions, IFeatureOptions<DeepFakeDetectorFeatureOptions>
{
    public DeepFakeDetectorFeatureOptions()
    {
    }

    public DeepFakeDetectorFeatureOptions(bool enabled, DeepFakeDetectorFeatureNotifications notifications, DeepFakeDetectorStorageType storageType)
        : base(enabled)
    {
        Notifications = notifications;
        StorageType = storageType;
    }

    public DeepFakeDetectorFeatureNotifications Notifications { get; set; } = new();
    public DeepFakeDetectorStorageType StorageType { get; set; }

    public static DeepFakeDetectorFeatureOptions CreateDefault() => new(false, new DeepFakeDetectorFeatureNotifications(), DeepFakeDetectorStorageType.S3);
}
