/*
 * Three nullable timestamps, one for each threshold: 80 percent, 90 percent and the whole limit.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DeepFakeDetectorFeatureNotifications
{
    public DateTime? NotifyExpired80PercentageLimit { get; set; }
    public DateTime? NotifyExpired90PercentageLimit { get; set; }
    public DateTime? NotifyDateExpiredAllLimit { get; set; }
}
