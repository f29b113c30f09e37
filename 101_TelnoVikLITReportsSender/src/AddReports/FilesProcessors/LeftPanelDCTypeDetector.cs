/*
 * Decides which left panel page to open after files are added, based on the possible docflow types
 * of the analyzed files. TryDetect first reduces the files to one common PossibleDCType, or to
 * Unable when there is none. It then maps that type to a DCType, where null means no switch.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;

namespace TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [UsedImplicitly]
    public class LeftPanelDCTypeDetector : ILeftPanelDCTypeDetector
    {
        public DCType? TryDetect([NotNull] IEnumerable<IFileProperties> enumeration)
        {
            if (enumeration == null)
                throw new ArgumentNullException(nameof(enumeration));

            return MapToDCType(DetectPossibleDCType(enumeration));
        }

        /// <summary>
        /// Warrant files and files marked Unable are skipped. The first remaining type is
        /// remembered, repeats of it are ignored, and any different type ends the scan with Unable.
        /// Traced: [warrant, Fss, Fss] gives Fss; [Fss, Stat] gives Unable at the second file; an
        /// empty or all-warrant input gives Unable. Unknown is not skipped, so [Unknown, Fss] also
        /// gives Unable.
        /// </summary>
        private PossibleDCType DetectPossibleDCType([NotNull] IEnumerable<IFileProperties> enumeration)
        {
            var dcType = PossibleDCType.Unable;
            foreach (var fileProperties in enumeration)
            {
                if (fileProperties.IsWarrant)
                    continue;
                if (fileProperties.PossibleDCType == PossibleDCType.Unable)
                    continue;
                if (dcType == fileProperties.PossibleDCType)
                    continue;

                if (dcType == PossibleDCType.Unable)
                {
                    dcType = fileProperties.PossibleDCType;
                    continue;
                }

                return PossibleDCType.Unable;
            }
            return dcType;
        }

        /// <summary>
        /// Unable and Unknown map to null, meaning no panel switch. Report maps to Privilege and Registry maps
        /// to PFR; each kind of report maps to the panel of its docflows.
        /// </summary>
        private DCType? MapToDCType(PossibleDCType possibleDCType)
        {
            switch (possibleDCType)
            {
                case PossibleDCType.Unable:
                case PossibleDCType.Unknown:
                    return null;
                case PossibleDCType.Fns2015Report:
                case PossibleDCType.Fns2016Report:
                case PossibleDCType.MnsReport:
                    return DCType.Fns;
                case PossibleDCType.Fns2017Submission:
                case PossibleDCType.Fns534Submission:
                    return DCType.Fns534Submission;
                case PossibleDCType.AddressedStatement:
                    return DCType.FnsIon;
                case PossibleDCType.PfrReport:
                    return DCType.Pfr;
                case PossibleDCType.Fss:
                    return DCType.Fss;
                case PossibleDCType.Stat:
                    return DCType.Stat;
                case PossibleDCType.Sfr:
                    return DCType.Sfr;
                case PossibleDCType.Warrant:
                    return DCType.Warrant;
                case PossibleDCType.Report:
                    return DCType.Privilege;
                case PossibleDCType.ControlRatio:
                    return DCType.ControlRatio;
                // Registry maps to DCType.PFR, a different member from the DCType.Pfr used for
                // PfrReport. DCsAddingFilesProcessor skips the panel switch only for DCType.PFR.
                case PossibleDCType.Registry:
                    return DCType.PFR;
                case PossibleDCType.ResourceProvision:
                    return DCType.MCHD;
                case PossibleDCType.MessageProperties:
                    return DCType.ExchangeMessageProperties;
                case PossibleDCType.ExchangeProtocol:
                    return DCType.ExchangeProtocol;
                // Any PossibleDCType value without a case above throws instead of returning null,
                // so TryDetect fails for it.
                default:
                    throw new ArgumentException($"Неподдерживаемый тип ДО: '{possibleDCType}'");
            }
        }
    }
}
