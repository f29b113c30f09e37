/*
 * Four immutable requisites records, each pairing a name with an identifier. The JetBrains
 * attributes only mark nullability for analyzers and add no runtime null checks.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Requests
{
    [PublicAPI]
    public record NewByLegalRequisitesRequest([NotNull] string ByLegalName, [NotNull] string Unp);

    [PublicAPI]
    public record NewKzLegalRequisitesRequest([NotNull] string KzLegalName, [NotNull] string Bin);

    [PublicAPI]
    public record NewRuIndividualRequisitesRequest([NotNull] string RuIndividualName, [NotNull] string Inn);

    /// <summary>
    /// This is the only variant here that allows a null Kpp.
    /// </summary>
    [PublicAPI]
    public record NewRuLegalRequisitesRequest([NotNull] string RuLegalName, [NotNull] string Inn, [CanBeNull] string Kpp);
}
