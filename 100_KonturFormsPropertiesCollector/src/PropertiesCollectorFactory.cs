/*
 * Chooses how properties are collected for a form and returns the matching collector. The mode is
 * the caller's forceMode if given, or else the form's propertiesCollectionMode property, falling
 * back to Legacy when that does not parse; Transition is folded into Legacy. Legacy mode goes
 * through the legacy factory and is wrapped by Adapt, Flash mode is delegated to the injected
 * flash factory, and any other mode throws FSDoesntSupportException.
 */
using System;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Exceptions;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties;
using Kontur.Forms.PropertiesCollector.BL.Trash;
using Vostok.Logging.Abstractions;
using LegacyPropertiesCollectorFactory = Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.LegacyPropertiesCollectorFactory;

namespace Kontur.Forms.PropertiesCollector
{
    public class PropertiesCollectorFactory : IPropertiesCollectorFactory
    {
        private readonly LegacyPropertiesCollectorFactory legacyPropertiesCollectorFactory;
        private readonly IFlashPropertiesCollectorFactory flashPropertiesCollectorFactory;
        private readonly ILog log;

        public PropertiesCollectorFactory(IFlashPropertiesCollectorFactory flashPropertiesCollectorFactory, IPropertiesCollectorSettings settings, ILog log)
        {
            // The legacy factory is built once per instance from the NeedBeforePreload setting.
            legacyPropertiesCollectorFactory = new LegacyPropertiesCollectorFactory(settings.NeedBeforePreload);
            this.flashPropertiesCollectorFactory = flashPropertiesCollectorFactory;
            this.log = log;

        }

        public IPropertiesCollector GetCollector(int gfv, IClassificationSnapshot classificationSnapshot, PresentationType presentation, string scenario = null, PropertiesCollectionMode? forceMode = null)
        {
            // forceMode takes precedence over the form's own setting, but a forced Transition is
            // still mapped to Legacy.
            var mode = forceMode ?? GetMode(gfv, classificationSnapshot);
            if (mode == PropertiesCollectionMode.Transition)
            {
                mode = PropertiesCollectionMode.Legacy;
            }
            log.Info($"Start collecting properties in '{mode}' mode");
            switch (mode)
            {
                case PropertiesCollectionMode.Legacy:
                    // The presentation is converted to the legacy enum. The scenario is not passed
                    // on in this branch.
                    return legacyPropertiesCollectorFactory.GetCollector(gfv, classificationSnapshot, ConvertToLegacy(presentation)).Adapt();
                case PropertiesCollectionMode.Flash:
                    return flashPropertiesCollectorFactory.GetCollector(gfv, classificationSnapshot, presentation, scenario);
                default:
                    // Reached for any mode value not handled by the cases above.
                    throw new FSDoesntSupportException("", gfv, classificationSnapshot.Classification);
            }
        }

        private PropertiesCollectionMode GetMode(int gfv, IClassificationSnapshot classificationSnapshot)
        {
            // Enum.TryParse is case-sensitive and also accepts numeric strings, so a number parses
            // even when no member has that value and then lands in the throwing default case. A
            // null or unmatched property gives Legacy.
            if (!Enum.TryParse(classificationSnapshot.Classification.GetForm(gfv).Properties["propertiesCollectionMode"], out PropertiesCollectionMode mode))
            {
                mode = PropertiesCollectionMode.Legacy;
            }
            return mode;
        }

        /// <summary>
        /// Mirrors the adapter's conversion in the other direction; unmapped values throw.
        /// </summary>
        public LegacyPresentationType ConvertToLegacy(PresentationType type)
        {
            switch (type)
            {
                case PresentationType.InnerFuf: return LegacyPresentationType.InnerFuf;
                case PresentationType.Fuf: return LegacyPresentationType.Fuf;
                default:
                    throw new InvalidOperationException($@"Unknown value: {nameof(type)} = {type}");
            }
        }
    }
}
