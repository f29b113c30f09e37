/*
 * Answers which packs (service ids) include a form format and whether a form may be reported under
 * a set of services. Pack data is read from the classification once in the constructor and shared
 * by every later call. Arguments given as gfv are reduced to gf with IdHelperCore.GetGF before
 * lookup.
 */
using System.Collections.Generic;
using Kontur.MessageWriters;
using Kontur.FormsClassification.Tools;

namespace Kontur.FormsClassification.Packs
{
    public class FormInPackHelper : IFormInPackHelper
    {
        private readonly IClassification classification;
        private readonly PacksContainer packsContainer;

        public FormInPackHelper(IClassification classification)
        {
            this.classification = classification;
            this.packsContainer = PacksReader.ReadFromClassification(classification);
        }

        public List<int> GetPacksForForm(int gfv)
        {
            var gf = IdHelperCore.GetGF(gfv);
            return GetPacksForFormat(gf);
        }

        public List<int> GetPacksForFormat(int gf)
        {
            return PacksForFormat(gf, packsContainer.Formats);
        }

        public List<int> GetPacksForFnsForm(int gfv)
        {
            var gf = IdHelperCore.GetGF(gfv);
            return GetPacksForFnsFormat(gf);
        }

        public List<int> GetPacksForFnsFormat(int gf)
        {
            return PacksForFormat(gf, packsContainer.FnsFormats);
        }

        public bool IsAvailable(int gfv, bool isCorrective, IEnumerable<int> serviceIds)
        {
            return IsAvailable(gfv, isCorrective, serviceIds, null);
        }

        /// <summary>
        /// Corrective reports, and formats with no pack id of 100 or more, are always allowed.
        /// Otherwise at least one service id of 100 or more must name a package containing the
        /// format; lower ids and unknown ids are skipped. On refusal the reason is written to
        /// writer when one is given.
        /// </summary>
        public bool IsAvailable(int gfv, bool isCorrective, IEnumerable<int> serviceIds, IMessageWriter writer)
        {
            if (isCorrective)
            {
                return true;
            }

            var gf = IdHelperCore.GetGF(gfv);
            if (!packsContainer.FnsFormats.ContainsKey(gf))
            {
                return true;
            }

            foreach (var serviceId in serviceIds)
            {
                if (serviceId < 100) continue;
                var packages = packsContainer.Packages;
                if (!packages.ContainsKey(serviceId)) continue;
                if (packages[serviceId].Contains(gf)) return true;
            }

            writer?.Write(
                $"Отчетность по форме '{classification.GetForm(gfv).Name}' не предусмотрена вашим тарифным планом.");
            return false;
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, or a new empty list for an unknown
        /// format.
        /// </summary>
        private static List<int> PacksForFormat(int gf, Dictionary<int, List<int>> formats)
        {
            return !formats.ContainsKey(gf)
                ? new List<int>()
                : formats[gf];
        }
    }
}
