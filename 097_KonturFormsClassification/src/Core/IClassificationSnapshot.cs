using Kontur.FormsClassification.Core.Periods;
using Kontur.FormsClassification.Core.Resolver;
using Kontur.FormsClassification.FictionTools;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Packs;
using Kontur.FormsClassification.Trash;

namespace Kontur.FormsClassification.Core
{
    /// <summary>
    /// All members are get-only, so a snapshot is rebuilt through IClassificationSnapshotBuilder
    /// rather than changed in place.
    /// </summary>
    public interface IClassificationSnapshot
    {
        string ResourcesInfo { get; }
        string ResourcesInfoType { get; }
        IDescriptionPeriodHelper DescriptionPeriodHelper { get; }
        IDocTypeResolver DocTypeResolver { get; }
        IPeriodConverter PeriodConverter { get; }
        IClassification Classification { get; }
        IEmptyFilesCache EmptyFilesCache { get; }
        ISppfd Sppfd { get; }
        IFormInPackHelper FormInPackHelper { get; }
        IClassificationTrash ClassificationTrash { get; }
        IFormatProperties FormatProperties { get; }
        IResolver Resolver { get; }
        IFormatsSynonyms FormatsSynonyms { get; }
        IPeriodCodesHelper PeriodCodesHelper { get; }
        ITitleResolver TitleResolver { get; }
    }
}
