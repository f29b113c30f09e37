/*
 * Helpers for PFR bunch groups: checking a group for problems, building its display description,
 * extracting its file paths and form names, and handling exceptions raised while a PFR report DC
 * is created. Failures are turned into AddDocumentErrorException, and the handler removes an
 * already created DC when an error is not resolved. A group of type
 * CombinedReportWithBadFileOrFormAttribute is treated specially throughout: it throws the raw
 * problem text, is described by its first file's name, and yields no form names.
 */
using System;
using System.Linq;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Core.Gui.PeriodDescriptors;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    public class BunchGroupChecker : IBunchGroupChecker
    {
        public void CheckBunchGroup(IPfrBunchGroup bunchGroup)
        {
            if (bunchGroup == null)
                throw new ArgumentNullException("bunchGroup");
            // A group with no problems passes silently. Any problem at all makes the check throw.
            if (bunchGroup.Problems.Count == 0)
                return;
            // Problem messages are joined with newlines. For example, problems "A" and "B" give
            // "A\nB".
            var problemsText = string.Join("\n", bunchGroup.Problems.Select(p => p.Message).ToArray());
            const string combinedReportWarning = "Комплект пачек не может быть добавлен по следующим причинам:\n" +
                                                 "{0}";
            // For a bad-file group the joined problems become the first exception argument and the
            // second is null. Every other type gets a fixed headline first and the problems,
            // placed into the combinedReportWarning template, second.
            if (bunchGroup.GroupType == PfrBunchGroupType.CombinedReportWithBadFileOrFormAttribute)
                throw new AddDocumentErrorException(problemsText, null, null);
            throw new AddDocumentErrorException("Неверный комплект пачек.", string.Format(combinedReportWarning, problemsText), null);
        }
    }

    public class BunchGroupDescriptionFactory : IBunchGroupDescriptionFactory
    {
        public string CreateFor(IPfrBunchGroup bunchGroup)
        {
            if (bunchGroup == null)
                throw new ArgumentNullException("bunchGroup");
            // First throws InvalidOperationException on an empty group. Only the first item
            // supplies the file name, registration number and reporting period shown.
            var firstBunchItem = bunchGroup.Items.First();
            if (bunchGroup.GroupType == PfrBunchGroupType.CombinedReportWithBadFileOrFormAttribute)
                return string.Format(DescriptionInvalidFile, firstBunchItem.BunchDescriptorWithFile.File.Name);
            // Bunch types are sorted before they are turned into short names, so the description
            // does not depend on the order of the items.
            var descriptionOfAllPresentedBunches = PfrReportDCFormKindDetector.GetFormsShortName(bunchGroup.Items.Select(item => item.BunchDescriptorWithFile.PfrBunchDescriptor.PfrBunchType).ToList().OrderBy(bt => bt));
            var bunchDescriptor = firstBunchItem.BunchDescriptorWithFile.PfrBunchDescriptor;
            // The period part is left out when the first descriptor has no reporting period.
            if (bunchDescriptor.ReportingPeriod == null)
                return string.Format(DescriptionWithoutReportingPeriod, descriptionOfAllPresentedBunches, bunchDescriptor.PfrRegistrationNumber);
            return string.Format(DescriptionWithReportingPeriod, descriptionOfAllPresentedBunches, bunchDescriptor.PfrRegistrationNumber, PeriodDescription.GetDescription(bunchDescriptor.ReportingPeriod));
        }

        private const string DescriptionInvalidFile = "Файл {0}";
        private const string DescriptionWithReportingPeriod = "Сведения «{0}; рег. номер: {1}; период: {2}»";
        private const string DescriptionWithoutReportingPeriod = "Сведения «{0}; рег. номер: {1}»";
    }

    public class BunchGroupFileNamesExtractor : IBunchGroupFileNamesExtractor
    {
        public string[] ExtractFrom(IPfrBunchGroup bunchGroup)
        {
            if (bunchGroup == null)
                throw new ArgumentNullException("bunchGroup");
            // Gives one path per item, in item order, with duplicates kept.
            return bunchGroup.Items.Select(x => x.BunchDescriptorWithFile.File.FullPath).ToArray();
        }
    }

    public class BunchGroupFormNamesExtractor : IBunchGroupFormNamesExtractor
    {
        public BunchGroupFormNamesExtractor([NotNull] IPfrBunchGroupDescriptorFormNameExtractor bunchGroupDescriptorFormNameExtractor)
        {
            if (bunchGroupDescriptorFormNameExtractor == null)
                throw new ArgumentNullException("bunchGroupDescriptorFormNameExtractor");
            this.bunchGroupDescriptorFormNameExtractor = bunchGroupDescriptorFormNameExtractor;
        }

        public string[] ExtractFrom(IPfrBunchGroup bunchGroup)
        {
            if (bunchGroup == null)
                throw new ArgumentNullException("bunchGroup");
            if (bunchGroup.GroupType == PfrBunchGroupType.CombinedReportWithBadFileOrFormAttribute)
                return new string[0];
            // Descriptors that yield a null or blank name are dropped, so the result can be
            // shorter than Items or empty.
            return bunchGroup.Items.Select(x => x.BunchDescriptorWithFile.PfrBunchDescriptor).Select(bunchGroupDescriptorFormNameExtractor.ExtractFrom).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
        }

        private readonly IPfrBunchGroupDescriptorFormNameExtractor bunchGroupDescriptorFormNameExtractor;
    }

    public class PfrBunchGroupDescriptorFormNameExtractor : IPfrBunchGroupDescriptorFormNameExtractor
    {
        public string ExtractFrom(IPfrBunchDescriptor pfrBunchDescriptor)
        {
            if (pfrBunchDescriptor == null)
                throw new ArgumentNullException("pfrBunchDescriptor");
            // An explicit FormName takes precedence over the bunch type's caption short name. The
            // method returns null when neither is usable, and the caller filters that out.
            if (!string.IsNullOrWhiteSpace(pfrBunchDescriptor.FormName))
                return pfrBunchDescriptor.FormName;
            var pfrBunchTypeCaption = PfrBunchTypeCaption.Find(pfrBunchDescriptor.PfrBunchType);
            if (pfrBunchTypeCaption != null && !string.IsNullOrWhiteSpace(pfrBunchTypeCaption.ShortName))
                return pfrBunchTypeCaption.ShortName;
            return null;
        }
    }

    public class PfrDCCreationExceptionHandler : IPfrDCCreationExceptionHandler
    {
        public PfrDCCreationExceptionHandler([NotNull] IPfrCore pfrCore, [NotNull] IAddDocumentExceptionHandler exceptionHandler)
        {
            if (pfrCore == null)
                throw new ArgumentNullException("pfrCore");
            if (exceptionHandler == null)
                throw new ArgumentNullException("exceptionHandler");
            this.pfrCore = pfrCore;
            this.exceptionHandler = exceptionHandler;
        }

        public void Handle(IPFRReportDC pfrReportDc, Exception exception)
        {
            // A null exception means creation succeeded, so there is nothing to handle.
            if (exception == null)
                return;
            var addDocumentException = exception as AddDocumentException;
            if (addDocumentException != null)
            {
                // Without a DC there is nothing to clean up, so the original exception is rethrown
                // unchanged.
                if (pfrReportDc == null)
                    throw addDocumentException;
                HandleAddDocumentException(pfrReportDc, addDocumentException);
                return;
            }
            // Any other exception type removes the created DC and is wrapped as an
            // AddDocumentErrorException that keeps the original as its inner exception.
            if (pfrReportDc != null)
                pfrCore.RemoveDC(pfrReportDc);
            throw new AddDocumentErrorException(exception.Message, null, exception);
        }

        private void HandleAddDocumentException(IPFRReportDC pfrReportDc, AddDocumentException addDocumentException)
        {
            Exception handleException = null;
            try
            {
                // The boolean result is ignored. If the handler returns normally, whether true or
                // false, the DC is kept and the original exception is not rethrown.
                exceptionHandler.TryHandleDocumentException(pfrReportDc, addDocumentException);
            }
            catch (AddDocumentWarningException)
            {
                // Warnings propagate as they are and the DC is not removed.
                throw;
            }
            catch (AddDocumentException ex)
            {
                handleException = ex;
            }
            catch (Exception ex)
            {
                // A handler failure of a different type is wrapped, so callers only ever receive
                // AddDocumentException types from here.
                handleException = new AddDocumentErrorException(ex.Message, null, ex);
            }
            if (handleException == null)
                return;
            // Every path reaching this point started with a non-null DC. It is removed before the
            // error is rethrown.
            if (pfrReportDc != null)
                pfrCore.RemoveDC(pfrReportDc);
            throw handleException;
        }

        private readonly IPfrCore pfrCore;
        private readonly IAddDocumentExceptionHandler exceptionHandler;
    }
}
