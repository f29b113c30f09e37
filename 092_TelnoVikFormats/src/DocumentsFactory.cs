/*
 * Builds an IDocument from a content stream using either the local flash factory or the legacy
 * formats factory, depending on the mode. LegacyFormatsOnly uses only the legacy factory.
 * LocalFlashWithFallback tries flash, discards any error, and falls back to legacy when flash
 * throws or returns null. LegacyFormatWithFlashDiff always returns the legacy result, but also
 * runs flash and logs both documents when FuzzyEqual finds them different. The same stream and
 * entry list are passed to each factory in turn. Static helpers answer representation questions
 * for a gfv from the classification data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using Kontur.FormsClassification.Trash;
using Newtonsoft.Json;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats
{
    public class DocumentsFactory
    {
        public DocumentsFactory(IClassificationProvider classificationProvider)
        {
            localFlashDocumentsFactory = new LocalFlashDocumentsFactory(classificationProvider);
            legacyFormatsDocumentsFactory = new LegacyFormatsDocumentsFactory(classificationProvider);
        }

        [NotNull]
        public IDocument Create([NotNull] Stream content, [CanBeNull] IEnumerable<PropEntry> inputProperties = null,
                                [CanBeNull] string scenarioName = null, DocumentsFactoryMode mode = DocumentsFactoryMode.LegacyFormatsOnly,
                                [CanBeNull] ILog log = null, [CanBeNull] string propertiesScenario = null)
        {
            // The input is materialized once so that both factories see the same entries without
            // enumerating the source twice; null stays null.
            var propEntries = inputProperties?.ToList();
            switch (mode)
            {
                case DocumentsFactoryMode.LocalFlashWithFallback:
                {
                    IDocument document = null;
                    try
                    {
                        // Every exception from flash is swallowed here, so this mode fails only if
                        // the legacy factory fails.
                        document = FlashCollect(content, propEntries, scenarioName, propertiesScenario);
                    }
                    catch
                    {
                        // пока пропускаем все ошибки
                    }
                    if (document != null)
                    {
                        log?.Info("Local Flash collect");
                        return document;
                    }
                    log?.Info("Legacy Formats collect");
                    return LegacyCollect(content, propEntries, scenarioName);
                }
                case DocumentsFactoryMode.LegacyFormatWithFlashDiff:
                {
                    // Legacy runs first and its exceptions reach the caller. Failures in the flash
                    // run or the comparison are only logged as warnings.
                    var legacyDocument = LegacyCollect(content, propEntries, scenarioName);
                    try
                    {
                        var flashDocument = FlashCollect(content, propEntries, scenarioName, propertiesScenario);
                        // A null flash result skips the comparison without logging anything.
                        if (flashDocument != null && !DocumentEqualHelper.FuzzyEqual(legacyDocument, flashDocument))
                            LogThisShit(legacyDocument, flashDocument, log);
                    }
                    catch (Exception ex)
                    {
                        log?.Warn($"Different documents. Exception: {ex}");
                    }

                    log?.Info("Legacy Formats collect");
                    return legacyDocument;
                }
                case DocumentsFactoryMode.LegacyFormatsOnly:
                {
                    var document = LegacyCollect(content, propEntries, scenarioName);
                    log?.Info("Legacy Formats collect");
                    return document;
                }
                default:
                    // Any value outside the three handled modes throws NotSupportedException.
                    throw new NotSupportedException($"Mode ('{mode}') is not valid.");
            }
        }

        private IDocument FlashCollect(Stream content, IEnumerable<PropEntry> propEntries, string scenarioName, string propertiesScenario)
        {
            return localFlashDocumentsFactory.Create(content, propEntries, scenarioName, propertiesScenario);
        }

        private IDocument LegacyCollect(Stream content, IEnumerable<PropEntry> propEntries, string scenarioName)
        {
            return legacyFormatsDocumentsFactory.Create(content, propEntries, scenarioName);
        }

        private void LogThisShit(IDocument legacyDocument, IDocument flashDocument, ILog log)
        {
            // If serializing either document throws, a warning with the exception is logged
            // instead, so diagnostics never break Create.
            try
            {
                log?.Warn($"Different documents. LegacyFormats:'{JsonConvert.SerializeObject(legacyDocument)}', Flash:'{JsonConvert.SerializeObject(flashDocument)}'");
            }
            catch (Exception ex)
            {
                log?.Warn($"Different documents. Exception: {ex}");
            }
        }

        public static bool IsRepresentationNormal(IClassificationTrash classificationTrash, int gfv)
        {
            // Returns true only for a representation that is not like-normal, not crazy and not
            // IsRepresentationLike_113600.
            return classificationTrash.IsRepresentation(gfv)
                   && !classificationTrash.IsRepresentationLikeNormal(gfv)
                   && !classificationTrash.IsRepresentationCrazy(gfv)
                   && !classificationTrash.IsRepresentationLike_113600(gfv);
        }

        public static bool FormWithRepresentative(IClassificationTrash classificationTrash, int gfv, string prPodp)
        {
            // Returns true when any one of four cases holds. Case one: prPodp is "2" and the gfv
            // is neither 113600-like nor TaxSecret-like. Case two: prPodp is "4" or "5" and the
            // gfv is in group 2 or is a normal representation. Case three: prPodp is "4" or "6" on
            // a crazy representation. Case four: prPodp is "3" on a 113600-like gfv. For example,
            // prPodp "4" in group 2 gives true. A null or any other code gives false.
            if ((prPodp != "2"
                 || classificationTrash.IsRepresentationLike_113600(gfv)
                 || classificationTrash.IsRepresentationLike_TaxSecret(gfv))
                &&
                ((IdHelperCore.GetGroupId(gfv) != 2 && !IsRepresentationNormal(classificationTrash, gfv))
                 || (prPodp != "4" && prPodp != "5")
                )
                &&
                (!classificationTrash.IsRepresentationCrazy(gfv)
                 || (prPodp != "4" && prPodp != "6")
                 )
                &&
                (!classificationTrash.IsRepresentationLike_113600(gfv)
                 || prPodp != "3")
            )
            {
                return false;
            }
            return true;
        }

        private readonly LocalFlashDocumentsFactory localFlashDocumentsFactory;
        private readonly LegacyFormatsDocumentsFactory legacyFormatsDocumentsFactory;
    }
}
