/*
 * Picks the presentation for a document circulation type from the injected presentations. It hides
 * FSS when FSS is disabled and hides any type that is not permitted. Get serves one known type and
 * throws if it cannot resolve it. GetAll walks every type from DCTypesAccessor and keeps only
 * those that resolve.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using RoboContainer.Infection;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public class DCPresentationFactory : IDCPresentationFactory
    {
        [ContainerConstructor]
        public DCPresentationFactory(
            [NotNull] IFssAvailability fssAvailability,
            [NotNull] IDCPresentation[] dcPresentations,
            [NotNull] IDCTypesPermissions dcTypesPermissions
            )
        {
            if (fssAvailability == null)
                throw new ArgumentNullException(nameof(fssAvailability));
            if (dcPresentations == null)
                throw new ArgumentNullException(nameof(dcPresentations));
            if (dcTypesPermissions == null)
                throw new ArgumentNullException(nameof(dcTypesPermissions));
            this.fssAvailability = fssAvailability;
            this.dcPresentations = dcPresentations;
            this.dcTypesPermissions = dcTypesPermissions;
        }

        [NotNull]
        public IDCPresentation Get(DCType dcType)
        {
            var dcPresentation = FindPresentation(dcType);
            if (dcPresentation == null)
                throw new ArgumentOutOfRangeException($"Неизвестный тип документооборота {dcType}.");
            return dcPresentation;
        }

        [NotNull]
        public IDCPresentation[] GetAll()
        {
            // Order follows DCTypesAccessor.GetAll(). Types that FindPresentation maps to null are
            // dropped before the array is built.
            return DCTypesAccessor.GetAll()
                .Select(FindPresentation)
                .NotNulls()
                .ToArray();
        }

        [CanBeNull]
        private IDCPresentation FindPresentation(DCType dcType)
        {
            if (dcType == DCType.FSS && fssAvailability.Disabled)
                return null;
            // If several presentations share a DCType, the first in the injected array wins. The
            // permission check depends only on dcType, so it passes or fails alike for every
            // candidate.
            return dcPresentations
                .FirstOrDefault(dcPresentation => dcType == dcPresentation.DCType && dcTypesPermissions.IsDCPermitted(dcType)
                );
        }

        [NotNull]
        private readonly IFssAvailability fssAvailability;

        [NotNull]
        private readonly IDCPresentation[] dcPresentations;

        [NotNull]
        private readonly IDCTypesPermissions dcTypesPermissions;
    }
}
