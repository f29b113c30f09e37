// TelnoVik.LIT.KELite.Core.Utility: bunch files given to the program put into the sets they make, and each set checked
// against the restrictions of a report to the pension fund.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.ConvertersPFR;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;

namespace TelnoVik.LIT.KELite.Core.Utility
{
    public interface IPfrBunchGroupProcessor
    {
        /// <summary>The sets the files make (a file that is no bunch makes a set of its own, with its problem).</summary>
        IList<IPfrBunchGroup> BuildGroups(IList<File> files);
        /// <summary>Adds to each set of bunches the problems that keep it from going to the fund as one report.</summary>
        void ValidateGroups(IEnumerable<IPfrBunchGroup> groups);
    }

    public class PfrBunchGroupProcessor : IPfrBunchGroupProcessor
    {
        private readonly IPfrBunchDescriptorFactory bunchDescriptorFactory;
        private readonly IPfrBunchesValidator bunchesValidator;

        public PfrBunchGroupProcessor(IPfrBunchDescriptorFactory bunchDescriptorFactory, IPfrBunchesValidator bunchesValidator)
        {
            this.bunchDescriptorFactory = bunchDescriptorFactory ?? throw new ArgumentNullException(nameof(bunchDescriptorFactory));
            this.bunchesValidator = bunchesValidator ?? throw new ArgumentNullException(nameof(bunchesValidator));
        }

        public IList<IPfrBunchGroup> BuildGroups(IList<File> files)
        {
            if (files == null) throw new ArgumentNullException(nameof(files));
            return PfrBunchesGrouper.Group(files.Select(file => new PfrBunchDescriptorWithFile(file, TryRead(file))));
        }

        public void ValidateGroups(IEnumerable<IPfrBunchGroup> groups)
        {
            if (groups == null) throw new ArgumentNullException(nameof(groups));
            foreach (var group in groups.Where(group => group.GroupType != PfrBunchGroupType.CombinedReportWithBadFileOrFormAttribute))
                foreach (var problem in bunchesValidator.Validate(group.Items.Select(item => item.BunchDescriptorWithFile.PfrBunchDescriptor).ToList()))
                    group.Problems.Add(problem);
        }

        /// <summary>The bunch of the file; null for a file that is no bunch.</summary>
        private IPfrBunchDescriptor TryRead(File file)
        {
            try
            {
                return bunchDescriptorFactory.Create(DocumentProxyFactory.Create(file));
            }
            catch (PfrBunchFormatException)
            {
                return null;
            }
        }
    }
}
