/*
 * Derives a two-character region code from requisite responses and then replaces any listed code
 * with its mapped value. For example, "80" becomes "75", while unlisted codes pass through
 * unchanged.
 */
using System.Collections.Generic;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Extensions;

public static class RequisiteExtensions
{
    /// <summary>
    /// Tries the legal address region code first, then the first two KPP characters unless the KPP
    /// starts with "00", then the first two INN characters.
    /// </summary>
    public static string? GetRegionCode(this RuLegalResponse requisite)
        => MapToNewRegionCode(requisite switch
        {
            { LegalAddress.RegionCode: { } regionCode } => regionCode,
            { Kpp: { } kpp } when !kpp.StartsWith("00") => kpp[..2],
            { Inn: { } inn } => inn[..2],
            _ => null
        });

    /// <summary>
    /// The FNS code takes priority over the INN. Both slices need at least two characters, or the
    /// range throws.
    /// </summary>
    public static string? GetRegionCode(this RuIndividualResponse requisite)
        => MapToNewRegionCode(requisite.FnsCode?[..2] ?? requisite.Inn[..2]);

    public static string? GetRegionCode(this RuPersonResponse requisite)
        => MapToNewRegionCode(requisite.Inn?[..2]);

    private static string? MapToNewRegionCode(string? regionCode)
        => regionCode is not null && oldRegionToNewMap.TryGetValue(regionCode, out var newRegion) ? newRegion : regionCode;

    private static readonly Dictionary<string, string> oldRegionToNewMap = new()
    {
        { "80", "75" },
        { "81", "59" },
        { "82", "41" },
        { "84", "24" },
        { "85", "38" },
        { "88", "24" },
        { "97", "77" }
    };
}
