/*
 * Lazily builds and caches a TitleDescription per form id and per format id, guarded by a
 * ReaderWriterLockSlim. A lookup first checks its dictionary under a read lock; on a miss it
 * builds the description from the Classification and stores it under the write lock. A format's
 * description is its own properties merged with those of every variant form. The variants'
 * descriptions are taken from, or added to, the forms cache along the way. Init must run before
 * any lookup, since it creates both dictionaries, and calling it again empties both caches.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class TitleDescriptionContainer : ITitleDescriptionContainer
    {
        private const int currentPropertiesVersion = 1;

        private readonly Classification classification;
        private Dictionary<int, TitleDescription> formatsTitleDescriptions;
        private Dictionary<int, TitleDescription> formsTitleDescriptions;

        /// <summary>
        /// A ReaderWriterLockSlim made with the default constructor does not allow recursion, so
        /// the private builders called while it is held take no lock of their own.
        /// </summary>
        private readonly ReaderWriterLockSlim locker = new ReaderWriterLockSlim();

        public TitleDescriptionContainer(Classification classification)
        {
            this.classification = classification;
        }

        public TitleDescription GetFormatTitleDescription(int gf)
        {
            locker.EnterReadLock();
            try
            {
                if (formatsTitleDescriptions.TryGetValue(gf, out var titleDescription))
                    return titleDescription;
            }
            finally
            {
                locker.ExitReadLock();
            }

            // The read lock is released before the write lock is taken, so another thread may
            // build the same format in between; CacheFormatTitleDescription then keeps the value
            // stored first. The build runs under the write lock because it also writes variant
            // entries into the forms cache.
            locker.EnterWriteLock();
            try
            {
                var rv = MakeFormatTitleDescription(gf);
                CacheFormatTitleDescription(gf, rv);
                return rv;
            }
            finally
            {
                locker.ExitWriteLock();
            }
        }

        public TitleDescription GetFormTitleDescription(int gfv)
        {
            locker.EnterReadLock();
            TitleDescription titleDescription;
            try
            {
                if (formsTitleDescriptions.TryGetValue(gfv, out var title))
                    return title;
            }
            finally
            {
                locker.ExitReadLock();
            }

            // Built with no lock held, since building reads form data only; the write lock is
            // taken just to store the result.
            titleDescription = MakeFormTitleDescription(gfv);

            locker.EnterWriteLock();
            try
            {
                CacheFormTitleDescription(gfv, titleDescription);
            }
            finally
            {
                locker.ExitWriteLock();
            }

            return titleDescription;
        }
        
        private TitleDescription GetAndCacheFormTitleDescription(int gfv)
        {
            var rv = MakeFormTitleDescription(gfv);
            CacheFormTitleDescription(gfv, rv);
            return rv;
        }
        
        /// <summary>
        /// Skips ids already present, so two threads that both missed the cache do not fail on a
        /// duplicate Add.
        /// </summary>
        private void CacheFormTitleDescription(int gfv, TitleDescription titleDescription)
        {
            if (!formsTitleDescriptions.ContainsKey(gfv))
                formsTitleDescriptions.Add(gfv, titleDescription);
        }

        private TitleDescription MakeFormTitleDescription(int gfv)
        {
            // A form id that Classification cannot find gives a default description, with no
            // period flags and null restriction lists.
            classification.TryGetForm(gfv, out var form);
            if (form == null)
                return new TitleDescription();
            return GetFormTitleDescription(form);
        }

        private void CacheFormatTitleDescription(int gf, TitleDescription titleDescription)
        {
            if (!formatsTitleDescriptions.ContainsKey(gf))
                formatsTitleDescriptions.Add(gf, titleDescription);
        }

        private TitleDescription MakeFormatTitleDescription(int gf)
        {
            Form form;
            // Any exception from GetFormat counts as an unknown format, and its empty description
            // is then cached like a real one.
            try
            {
                form = classification.GetFormat(gf);
            }
            catch
            {
                return new TitleDescription();
            }

            return GetFormatTitleDescription(form);
        }

        public void Init(ILog log)
        {
            locker.EnterWriteLock();
            try
            {
                formsTitleDescriptions = new Dictionary<int, TitleDescription>();
                formatsTitleDescriptions = new Dictionary<int, TitleDescription>();
            }
            finally
            {
                locker.ExitWriteLock();
            }
        }

        private void ReadFormsTitleDescriptions(Dictionary<int, Form> forms)
        {
            foreach (var form in forms.Values)
            {
                var titleDescription = GetFormTitleDescription(form);
                formsTitleDescriptions.Add(form.Id, titleDescription);
            }
        }
        
        private TitleDescription GetFormTitleDescription(Form form)
        {
            ReadTitleDescription(form, out var periods, out var periodModifiers, out var formModifiers,
                out var monthsRestrictions, out var quarterRestrictions);
            return new TitleDescription
            {
                Period = periods,
                PeriodModifiers = periodModifiers,
                FormModifiers = formModifiers,
                MonthsRestrictions = monthsRestrictions,
                QuarterRestrictions = quarterRestrictions
            };
        }
        
        private TitleDescription GetFormatTitleDescription(Form format)
        {
            ReadTitleDescription(format, out var period, out var periodModifiers, out var formModifiers,
                out var monthsRestrictions, out var quarterRestrictions);

            // Variants must not be null; a format without a variant list throws.
            foreach (var variant in format.Variants ?? throw new Exception("Invalid XML"))
            {
                TitleDescription variantTitle;
                // Reads and writes formsTitleDescriptions directly, relying on the public caller
                // holding the write lock.
                if (!formsTitleDescriptions.TryGetValue(variant, out variantTitle))
                {
                    variantTitle = MakeFormTitleDescription(variant);
                    CacheFormTitleDescription(variant, variantTitle);
                }

                // Flags are OR-ed, so the format reports every period and modifier that any of its
                // variants has.
                period |= variantTitle.Period;
                periodModifiers |= variantTitle.PeriodModifiers;
                formModifiers |= variantTitle.FormModifiers;
                // The result is kept: if this format has no month list of its own (null), the
                // months from its variants are still taken.
                monthsRestrictions = RestrictionsHelper.ExtendRestrictions(monthsRestrictions, variantTitle.MonthsRestrictions);
                quarterRestrictions = RestrictionsHelper.ExtendRestrictions(quarterRestrictions, variantTitle.QuarterRestrictions);
            }

            return new TitleDescription
            {
                Period = period,
                PeriodModifiers = periodModifiers,
                FormModifiers = formModifiers,
                MonthsRestrictions = monthsRestrictions,
                QuarterRestrictions = quarterRestrictions
            };
        }

        /// <summary>
        /// Reads the "periods" property for currentPropertiesVersion, and reads the two modifier
        /// properties, as bit strings. Month and quarter lists are built only when the matching
        /// period flag is set and otherwise stay null. A set flag with an empty restriction
        /// property gives the full default list of all 12 months or all 4 quarters.
        /// </summary>
        private void ReadTitleDescription(Form form, out PeriodsEnum periods, out PeriodModifiersEnum periodModifiers,
            out FormModifiersEnum formModifiers, out List<int> monthsRestrictions, out List<int> quarterRestrictions)
        {
            periods = EnumParser.ParseEnumFromBitsString<PeriodsEnum>(form.Properties["periods", currentPropertiesVersion],
                "Not able to parse periods from string '{0}'", false);

            periodModifiers = EnumParser.ParseEnumFromBitsString<PeriodModifiersEnum>(form.Properties["period-modifiers"],
                "Not able to parse period modifiers from string '{0}'", false);

            formModifiers = EnumParser.ParseEnumFromBitsString<FormModifiersEnum>(form.Properties["form-modifiers"],
                "Not able to parse form modifiers from string '{0}'", false);

            monthsRestrictions = (periods & PeriodsEnum.Month) != 0
                ? RestrictionsHelper.InitRestrictions(RestrictionsType.Month, form.Properties["restriction-month"])
                : null;

            quarterRestrictions = (periods & PeriodsEnum.Quarter) != 0
                ? RestrictionsHelper.InitRestrictions(RestrictionsType.Quarter, form.Properties["restriction-quarter"])
                : null;
        }
    }
}
