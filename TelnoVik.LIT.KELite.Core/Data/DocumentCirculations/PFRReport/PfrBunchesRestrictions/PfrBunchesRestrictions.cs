// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions: the bunches of a file read for
// a report, and what a set of bunches must be to be sent as one report.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.ConvertersPFR;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions
{
    /// <summary>Reads a bunch from its file.</summary>
    public interface IPfrBunchDescriptorFactory
    {
        /// <summary>The bunch of the file; throws <see cref="PfrBunchFormatException"/> for a file that is no bunch.</summary>
        IPfrBunchDescriptor Create(IDocumentProxy bunchFile);
    }

    public class PfrBunchDescriptorFactory : IPfrBunchDescriptorFactory
    {
        public IPfrBunchDescriptor Create(IDocumentProxy bunchFile)
        {
            if (bunchFile == null) throw new ArgumentNullException(nameof(bunchFile));
            return PfrBunchConverter.Read(bunchFile.Data.ReadAllBytes(), bunchFile.FileName);
        }
    }

    /// <summary>What keeps a set of bunches from going to the fund as one report (errors) or needs a look (warnings).</summary>
    public interface IPfrBunchesValidator
    {
        IList<Problem> Validate(IList<IPfrBunchDescriptor> bunches);
    }

    /// <summary>
    /// A set is of one insurer (registration number) and one period; it holds one main bunch for the bunches it
    /// carries and no bunch twice. A bunch of a form the program does not know is sent as it is, with a warning.
    /// </summary>
    public class PfrBunchesValidator : IPfrBunchesValidator
    {
        public IList<Problem> Validate(IList<IPfrBunchDescriptor> bunches)
        {
            if (bunches == null) throw new ArgumentNullException(nameof(bunches));
            var problems = new List<Problem>();
            if (bunches.Count == 0)
            {
                problems.Add(new Problem(ProblemType.Error, "Не выбрано ни одной пачки"));
                return problems;
            }

            var regNumbers = bunches.Select(bunch => bunch.PfrRegistrationNumber ?? "").Distinct().ToList();
            if (regNumbers.Count > 1)
                problems.Add(new Problem(ProblemType.Error, "Пачки относятся к разным страхователям (рег. номера " + string.Join(", ", regNumbers) + ")"));
            foreach (var bunch in bunches.Where(bunch => string.IsNullOrWhiteSpace(bunch.PfrRegistrationNumber)))
                problems.Add(new Problem(ProblemType.Error, "В пачке не указан регистрационный номер страхователя", bunch));

            var periods = bunches.Select(bunch => bunch.ReportingPeriod?.ToString() ?? "").Distinct().ToList();
            if (periods.Count > 1)
                problems.Add(new Problem(ProblemType.Error, "Пачки относятся к разным отчетным периодам (" + string.Join("; ", periods) + ")"));

            foreach (var family in bunches.GroupBy(bunch => PfrBunchTypeCaption.Find(bunch.PfrBunchType)?.MainBunchType).Where(family => family.Key.HasValue))
            {
                var mainName = PfrBunchTypeCaption.Find(family.Key.Value).ShortName;
                var mains = bunches.Count(bunch => bunch.PfrBunchType == family.Key.Value);
                if (mains == 0)
                    foreach (var bunch in family)
                        problems.Add(new Problem(ProblemType.Error, $"Пачка {bunch.FormName} отправляется только вместе с пачкой {mainName}", bunch));
            }
            foreach (var main in bunches.Where(bunch => PfrBunchTypeCaption.Find(bunch.PfrBunchType)?.IsMain == true).GroupBy(bunch => bunch.PfrBunchType).Where(same => same.Count() > 1))
                problems.Add(new Problem(ProblemType.Error, $"В комплекте больше одной пачки {PfrBunchTypeCaption.Find(main.Key).ShortName}"));

            foreach (var repeated in bunches.Where(bunch => bunch.BunchNumber != 0).GroupBy(bunch => bunch.BunchNumber).Where(same => same.Count() > 1))
                problems.Add(new Problem(ProblemType.Error, $"Несколько пачек с номером {repeated.Key}", repeated.First()));

            foreach (var bunch in bunches.Where(bunch => bunch.PfrBunchType == PfrBunchType.Unknown))
                problems.Add(new Problem(ProblemType.Warning, $"Форма пачки «{bunch.FormName}» неизвестна программе", bunch));
            return problems;
        }
    }
}
