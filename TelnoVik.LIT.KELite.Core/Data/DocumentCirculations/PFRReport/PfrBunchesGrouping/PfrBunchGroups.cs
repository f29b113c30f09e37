// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping: the sets (комплекты) that bunch
// files make: a main bunch with the bunches it carries, a bunch on its own, a file that is no bunch.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.Core;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping
{
    /// <summary>The names of a bunch kind, the form names that bunches of it carry, and the main bunch it goes with.</summary>
    public class PfrBunchTypeCaption
    {
        public const string UnknownShortName = "Неизвестная форма";

        private static readonly PfrBunchTypeCaption[] captions =
            {
                new PfrBunchTypeCaption(PfrBunchType.Rsv1, "РСВ-1", null),
                new PfrBunchTypeCaption(PfrBunchType.Rsv1Section6, "РСВ-1 (Раздел 6)", PfrBunchType.Rsv1),
                new PfrBunchTypeCaption(PfrBunchType.Rsv2, "РСВ-2", null),
                new PfrBunchTypeCaption(PfrBunchType.Rv3, "РВ-3", null),
                new PfrBunchTypeCaption(PfrBunchType.Adv62, "АДВ-6-2", null),
                new PfrBunchTypeCaption(PfrBunchType.Szv61, "СЗВ-6-1", PfrBunchType.Adv62),
                new PfrBunchTypeCaption(PfrBunchType.Szv62, "СЗВ-6-2", PfrBunchType.Adv62),
                new PfrBunchTypeCaption(PfrBunchType.Szv63, "СЗВ-6-3", PfrBunchType.Adv62),
                new PfrBunchTypeCaption(PfrBunchType.Szv64, "СЗВ-6-4", PfrBunchType.Adv62),
                new PfrBunchTypeCaption(PfrBunchType.Szv41, "СЗВ-4-1", PfrBunchType.Adv62),
                new PfrBunchTypeCaption(PfrBunchType.Szv42, "СЗВ-4-2", PfrBunchType.Adv62),
                new PfrBunchTypeCaption(PfrBunchType.Szv1, "СЗВ-1", null),
                new PfrBunchTypeCaption(PfrBunchType.Szv3, "СЗВ-3", null),
                new PfrBunchTypeCaption(PfrBunchType.Adv1, "АДВ-1", null),
                new PfrBunchTypeCaption(PfrBunchType.Adv2, "АДВ-2", null),
                new PfrBunchTypeCaption(PfrBunchType.Adv3, "АДВ-3", null),
                new PfrBunchTypeCaption(PfrBunchType.Adv8, "АДВ-8", null),
                new PfrBunchTypeCaption(PfrBunchType.Adv10, "АДВ-10", null),
                new PfrBunchTypeCaption(PfrBunchType.Adv11, "АДВ-11", null),
                new PfrBunchTypeCaption(PfrBunchType.Spv1, "СПВ-1", null),
                new PfrBunchTypeCaption(PfrBunchType.Spv2, "СПВ-2", null)
            };

        private PfrBunchTypeCaption(PfrBunchType bunchType, string shortName, PfrBunchType? mainBunchType)
        {
            BunchType = bunchType;
            ShortName = shortName;
            MainBunchType = mainBunchType;
        }

        public PfrBunchType BunchType { get; }
        public string ShortName { get; }
        /// <summary>The kind of the main bunch a bunch of this kind is sent with; null for a bunch sent on its own or as the main one.</summary>
        public PfrBunchType? MainBunchType { get; }

        /// <summary>True for the kind of a main bunch that carries others.</summary>
        public bool IsMain => captions.Any(caption => caption.MainBunchType == BunchType);

        /// <summary>The caption of the kind; null for an unknown one.</summary>
        public static PfrBunchTypeCaption Find(PfrBunchType bunchType) => captions.FirstOrDefault(caption => caption.BunchType == bunchType);

        /// <summary>The kind of a bunch by the form name it carries; Unknown for a form the program does not know.</summary>
        public static PfrBunchType FindByFormName(string formName) =>
            captions.FirstOrDefault(caption => string.Equals(caption.ShortName, formName?.Trim(), StringComparison.OrdinalIgnoreCase))?.BunchType ?? PfrBunchType.Unknown;

        public override string ToString() => ShortName;
    }

    public enum PfrBunchGroupType
    {
        /// <summary>A bunch that is sent on its own.</summary>
        SingleBunch,
        /// <summary>A main bunch with the bunches it carries (or such bunches that lack it).</summary>
        CombinedReport,
        /// <summary>A file that could not be read as a bunch, or a bunch of a form the program does not know.</summary>
        CombinedReportWithBadFileOrFormAttribute
    }

    /// <summary>A bunch and the file it was read from.</summary>
    public interface IPfrBunchDescriptorWithFile
    {
        File File { get; }
        /// <summary>Null for a file that could not be read as a bunch.</summary>
        IPfrBunchDescriptor PfrBunchDescriptor { get; }
    }

    public interface IPfrBunchGroupItem
    {
        IPfrBunchDescriptorWithFile BunchDescriptorWithFile { get; }
    }

    /// <summary>The bunch files that make one report, and the problems that keep it from being added.</summary>
    public interface IPfrBunchGroup
    {
        PfrBunchGroupType GroupType { get; }
        IList<IPfrBunchGroupItem> Items { get; }
        IList<Problem> Problems { get; }
    }

    public class PfrBunchDescriptorWithFile : IPfrBunchDescriptorWithFile, IPfrBunchGroupItem
    {
        public PfrBunchDescriptorWithFile(File file, IPfrBunchDescriptor pfrBunchDescriptor)
        {
            File = file ?? throw new ArgumentNullException(nameof(file));
            PfrBunchDescriptor = pfrBunchDescriptor;
        }

        public File File { get; }
        public IPfrBunchDescriptor PfrBunchDescriptor { get; }
        public IPfrBunchDescriptorWithFile BunchDescriptorWithFile => this;

        public override string ToString() => File.Name;
    }

    public class PfrBunchGroup : IPfrBunchGroup
    {
        public PfrBunchGroup(PfrBunchGroupType groupType, IEnumerable<IPfrBunchGroupItem> items)
        {
            GroupType = groupType;
            Items = items.ToList();
            Problems = new List<Problem>();
        }

        public PfrBunchGroupType GroupType { get; }
        public IList<IPfrBunchGroupItem> Items { get; }
        public IList<Problem> Problems { get; }
    }

    /// <summary>
    /// Puts bunches into sets: the bunches of one insurer and period go with the main bunch of their family (those
    /// that lack it go together), a bunch of its own kind makes a set of its own, and so does each file that is no
    /// bunch of a known form.
    /// </summary>
    public static class PfrBunchesGrouper
    {
        public static IList<IPfrBunchGroup> Group(IEnumerable<PfrBunchDescriptorWithFile> bunches)
        {
            var groups = new List<IPfrBunchGroup>();
            foreach (var bunch in bunches)
            {
                var descriptor = bunch.PfrBunchDescriptor;
                if (descriptor == null || descriptor.PfrBunchType == PfrBunchType.Unknown)
                {
                    var group = new PfrBunchGroup(PfrBunchGroupType.CombinedReportWithBadFileOrFormAttribute, new[] {bunch});
                    group.Problems.Add(new Problem(ProblemType.Error, descriptor == null
                                                                          ? $"Файл {bunch.File.Name} не является пачкой ПФР"
                                                                          : $"Пачка {bunch.File.Name} неизвестной формы «{descriptor.FormName}»", descriptor));
                    groups.Add(group);
                    continue;
                }
                var family = FamilyOf(descriptor.PfrBunchType);
                if (family == null)
                {
                    groups.Add(new PfrBunchGroup(PfrBunchGroupType.SingleBunch, new[] {bunch}));
                    continue;
                }
                var set = groups.OfType<PfrBunchGroup>().FirstOrDefault(existing => existing.GroupType == PfrBunchGroupType.CombinedReport && InSet(existing, bunch, family.Value));
                if (set == null)
                    groups.Add(new PfrBunchGroup(PfrBunchGroupType.CombinedReport, new[] {bunch}));
                else
                    set.Items.Add(bunch);
            }
            return groups;
        }

        /// <summary>The main kind of the family the bunch kind belongs to; null for a kind that is sent on its own.</summary>
        private static PfrBunchType? FamilyOf(PfrBunchType bunchType)
        {
            var caption = PfrBunchTypeCaption.Find(bunchType);
            if (caption == null)
                return null;
            return caption.MainBunchType ?? (caption.IsMain ? bunchType : (PfrBunchType?)null);
        }

        private static bool InSet(IPfrBunchGroup set, PfrBunchDescriptorWithFile bunch, PfrBunchType family)
        {
            var first = set.Items.First().BunchDescriptorWithFile.PfrBunchDescriptor;
            var descriptor = bunch.PfrBunchDescriptor;
            return FamilyOf(first.PfrBunchType) == family &&
                   string.Equals(first.PfrRegistrationNumber, descriptor.PfrRegistrationNumber, StringComparison.Ordinal) &&
                   SamePeriod(first, descriptor);
        }

        private static bool SamePeriod(IPfrBunchDescriptor a, IPfrBunchDescriptor b) =>
            a.ReportingPeriod == null || b.ReportingPeriod == null
                ? a.ReportingPeriod == b.ReportingPeriod
                : a.ReportingPeriod.Begin == b.ReportingPeriod.Begin && a.ReportingPeriod.End == b.ReportingPeriod.End;
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping
{
    /// <summary>A file given to the pension fund's core as a bunch: its content and the name it was given under.</summary>
    public interface IDocumentProxy : TelnoVik.LIT.KELite.Tools.Data.IDocumentProxy
    {
        /// <summary>The file's name; null when the content came without one (the bunch then names itself).</summary>
        string FileName { get; }
    }
}
