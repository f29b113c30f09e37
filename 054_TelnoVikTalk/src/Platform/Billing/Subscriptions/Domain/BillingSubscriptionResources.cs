namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

/// <summary>
/// Purchased quantities of users, rooms, kiosks, audiences and other countable resources; every
/// count defaults to zero.
/// </summary>
public class BillingSubscriptionResources
{
    public BillingSubscriptionResources()
    {
    }

    /// <summary>
    /// Only users, rooms and kiosks are set here; webinar, broadcast, messenger and whiteboard
    /// counts stay zero until assigned.
    /// </summary>
    public BillingSubscriptionResources(int usersCount, int roomsCount, int kiosksCount)
    {
        UsersCount = usersCount;
        RoomsCount = roomsCount;
        KiosksCount = kiosksCount;
    }

    public int UsersCount { get; private set; }
    public int RoomsCount { get; private set; }
    public int KiosksCount { get; private set; }
    public int DeepFakeDetectionsCount { get; set; }

    /// <summary>
    /// Webinar counts are kept apart from the broadcast ones below, so each subsystem is sized on
    /// its own.
    /// </summary>
    public int WebinarViewersCount { get; set; }
    public int WebinarSpeakersCount { get; set; }
    public int WebinarEventsCount { get; set; }
    public int WebinarEmailsCount { get; set; }
    public int WebinarAdditionalEmailsCount { get; set; }
    /// <summary>
    /// В устаревших тарифах устарел параметр - макс. кол-во зрителей и был разбит на 4 параметра согласно формату, идентификатор формата по размеру XXX = 300, 600, 1000 и 2000
    /// </summary>
    public int BroadcastViewersCount { get; set; }
    /// <summary>
    /// В устаревших тарифах устарел параметр - макс. кол-во спикеров и был разбит на 4 параметра согласно формату, идентификатор формата по размеру XXX = 300, 600, 1000 и 2000
    /// </summary>
    public int BroadcastSpeakersCount { get; set; }
    public int BroadcastEventsCount { get; set; }
    public int BroadcastEmailsCount { get; set; }
    public int BroadcastAdditionalEmailsCount { get; set; }

    /// <summary>
    /// Sized separately from UsersCount; no relation between the two is enforced here.
    /// </summary>
    public int MessengerUsersCount { get; set; }
    public int WhiteboardLicenseCount { get; set; }
}
