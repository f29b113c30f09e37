/*
 * Holds the tariff name strings and classifies a name by billing type, billing product and talk
 * product. The constants feed fixed lists: VCS paid, stream paid, all paid and all known. The Is*
 * checks match case-insensitively, either by lower-casing the input or by using OrdinalIgnoreCase.
 * GetTariffType chains those checks into one result.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Exceptions;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

public static class TariffName
{
    public const string Free = "free";
    public const string Trial = "trial";
    public const string StreamTrial = "stream_trial";
    public const string Welcome = "welcome";
    public const string Prof = "prof";
    public const string Business = "business";
    public const string BusinessPlus = "business_plus";
    public const string Corporate = "corporate";
    public const string Webinar = "webinar";
    public const string Broadcast = "broadcast";
    public const string NoTariff = "no_tariff";

    private static readonly List<string> VcsPaidTariffNames =
    [
        Prof,
        Business,
        BusinessPlus,
        Corporate,
    ];

    private static readonly List<string> StreamPaidTariffNames =
    [
        Webinar,
        Broadcast,
    ];

    /// <summary>
    /// Static fields initialize in declaration order, so the two source lists must stay above this
    /// one. Moved below it, Concat would receive null and the type would fail to initialize.
    /// </summary>
    private static readonly List<string> AllPaidTariffNames =
        VcsPaidTariffNames
            .Concat(StreamPaidTariffNames)
            .ToList();

    /// <summary>
    /// The paid names plus free, trial, welcome and stream_trial. no_tariff is not included, so
    /// IsValid rejects it even though GetTariffType accepts it.
    /// </summary>
    internal static readonly List<string> AllTariffNames =
        AllPaidTariffNames
            .Concat(
            [
                Free,
                Trial,
                Welcome,
                StreamTrial,
            ])
            .ToList();

    /// <summary>
    /// Both checks lower-case the input first, so a null name throws instead of returning false.
    /// GetTariffType rules out null before calling them.
    /// </summary>
    public static bool IsValid(string tariffName) => AllTariffNames.Contains(tariffName.ToLowerInvariant());

    public static bool IsPaid(string tariffName) => AllPaidTariffNames.Contains(tariffName.ToLowerInvariant());

    public static bool IsFree(string tariffName) => tariffName.Equals(Free, StringComparison.OrdinalIgnoreCase);

    public static bool IsNoTariff(string tariffName) => tariffName.Equals(NoTariff, StringComparison.OrdinalIgnoreCase);

    public static bool IsTrial(string tariffName) => tariffName.Equals(Trial, StringComparison.OrdinalIgnoreCase)
                                                     || tariffName.Equals(StreamTrial, StringComparison.OrdinalIgnoreCase)
                                                     || tariffName.Equals(Welcome, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Null or empty gives Demo. Otherwise the checks run in the order paid, free, no_tariff,
    /// trial, and a name none of them match throws UnknownTariffException. For example, "Prof"
    /// gives Paid, "WELCOME" gives Trial and "basic" throws.
    /// </summary>
    public static BillingTariffType GetTariffType(string tariffName)
    {
        if (string.IsNullOrEmpty(tariffName))
            return BillingTariffType.Demo;
        if (IsPaid(tariffName))
            return BillingTariffType.Paid;
        if (IsFree(tariffName))
            return BillingTariffType.Free;
        if (IsNoTariff(tariffName))
            return BillingTariffType.NoTariff;
        if (IsTrial(tariffName))
            return BillingTariffType.Trial;
        throw new UnknownTariffException("Неизвестное имя тарифа " + tariffName);
    }

    /// <summary>
    /// Case-sensitive, unlike the other checks: "Webinar" maps to VCS. Every other name,
    /// including free, no_tariff and unknown ones, also maps to VCS.
    /// </summary>
    public static BillingProduct GetBillingProductByTariffName(string tariffName) =>
        StreamPaidTariffNames.Contains(tariffName) || tariffName == StreamTrial
            ? BillingProduct.Stream
            : BillingProduct.VCS;

    /// <summary>
    /// Free, no_tariff, corporate-free names and unknown names fall to Unknown; corporate, being
    /// a paid VCS tariff, maps to VCS.
    /// </summary>
    public static TalkProduct GetProductByTariffName(string tariffName)
    {
        if (string.IsNullOrEmpty(tariffName))
            return TalkProduct.Unknown;
        // The constant cases match the lower-cased name first, so "Webinar" gives Webinar here
        // while the case-sensitive billing lookup maps it to VCS. "Corporate" reaches the guard
        // and gives VCS.
        return tariffName.ToLowerInvariant() switch
        {
            Webinar => TalkProduct.Webinar,
            Broadcast => TalkProduct.Broadcast,
            StreamTrial => TalkProduct.StreamTrial,
            var name when VcsPaidTariffNames.Contains(name) => TalkProduct.VCS,
            Trial or Welcome => TalkProduct.VCS,
            _ => TalkProduct.Unknown,
        };
    }
}
