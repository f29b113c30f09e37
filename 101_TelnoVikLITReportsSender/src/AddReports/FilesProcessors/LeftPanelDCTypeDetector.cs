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
        /// Returns the single type shared by all files that are not warrants and not Unable. Mixed
        /// types give Unable; for example Report, Report, ControlRatio gives Unable. An empty input
        /// or one with only warrants also gives Unable.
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
        /// Unable maps to null, meaning no panel switch. Report maps to Privilege and Registry maps
        /// to PFR. A new enum value must be added here or it throws.
        /// </summary>
        private DCType? MapToDCType(PossibleDCType possibleDCType)
        {
            switch (possibleDCType)
            {
                case PossibleDCType.Unable:
                    return null;
                case PossibleDCType.Warrant:
                    return DCType.Warrant;
                case PossibleDCType.Report:
                    return DCType.Privilege;
                case PossibleDCType.ControlRatio:
                    return DCType.ControlRatio;
                case PossibleDCType.Registry:
                    return DCType.PFR;
                case PossibleDCType.ResourceProvision:
                    return DCType.MCHD;
                case PossibleDCType.MessageProperties:
                    return DCType.ExchangeMessageProperties;
                case PossibleDCType.ExchangeProtocol:
                    return DCType.ExchangeProtocol;
                default:
                    throw new ArgumentException($"Неподдерживаемый тип ДО: '{possibleDCType}'");
            }
        }
    }
}
