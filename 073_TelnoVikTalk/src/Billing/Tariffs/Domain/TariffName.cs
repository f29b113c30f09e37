/*
 * Classifies tariff name strings as paid, free, trial or placeholder, and maps them to a billing
 * tariff type, a billing product and a talk product. The static lists are built from the name
 * constants, each wider list copying a narrower one. Case handling differs between methods: some
 * lowercase the name or ignore case, while others compare it exactly, so a mixed-case name can
 * classify differently from method to method.
 */
using System;
using System.Collections.Generic;

using TelnoVik.Talk.Billing.Common.Domain;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Tariffs.Exceptions;

namespace TelnoVik.Talk.Billing.Tariffs.Domain
{
    public static partial class TariffName
    {
        private static readonly List<string> VcsPaidTariffNames = new List<string>
        {
            Prof,
            Business,
            BusinessPlus,
            Corporate
        };

        private static readonly List<string> StreamPaidTariffNames = new List<string> {Webinar, Broadcast};

        /// <summary>
        /// Static initializers run in textual order, so VcsPaidTariffNames must stay declared above
        /// this copy or the constructor gets null; the result is the four VCS names plus webinar
        /// and broadcast.
        /// </summary>
        private static readonly List<string> AllPaidTariffNames = new List<string>(VcsPaidTariffNames)
        {
            Webinar,
            Broadcast
        };

        /// <summary>
        /// Paid names plus free and trial; stream_trial and no_tariff are left out, so IsValid
        /// returns false for both.
        /// </summary>
        internal static readonly List<string> AllTariffNames = new List<string>(AllPaidTariffNames)
        {
            Free,
            Trial
        };

        public static bool IsValid(string tariffName)
        {
            // A null name throws on ToLowerInvariant; "Prof" becomes "prof" and passes.
            return AllTariffNames.Contains(tariffName.ToLowerInvariant());
        }

        public static bool IsPaid(string tariffName)
        {
            return AllPaidTariffNames.Contains(tariffName.ToLowerInvariant());
        }

        public static bool IsFree(string tariffName)
        {
            return tariffName.Equals(TariffName.Free, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsNoTariff(string tariffName)
        {
            return tariffName.Equals(TariffName.NoTariff, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsTrial(string tariffName)
        {
            // trial matches in any case, but stream_trial only in exact lowercase, so
            // "Stream_Trial" is not counted as a trial.
            return tariffName.Equals(Trial, StringComparison.OrdinalIgnoreCase) || tariffName == StreamTrial;
        }

        public static BillingTariffType GetTariffType(string tariffName)
        {
            // Null and empty are handled first because IsPaid would throw on null.
            if (string.IsNullOrEmpty(tariffName))
                return BillingTariffType.Demo;
            if (IsPaid(tariffName))
                return BillingTariffType.Paid;
            if (IsFree(tariffName))
                return BillingTariffType.Free;
            if (IsNoTariff(tariffName))
                return BillingTariffType.NoTariff;
            if (IsTrial(tariffName))
                return BillingTariffType.Trial;
            throw new UnknownTariffException("Неизвестное имя тарифа " + tariffName);
        }

        /// <summary>
        /// The comparison is case-sensitive, and every name not listed, including null, free and
        /// no_tariff, counts as VCS.
        /// </summary>
        public static BillingProduct GetBillingProductByTariffName(string tariffName)
        {
            if (StreamPaidTariffNames.Contains(tariffName) || tariffName == StreamTrial)
                return BillingProduct.Stream;
            return BillingProduct.VCS;
        }

        public static TalkProduct GetProductByTariffName(string? tariffName)
        {
            // Lowercased for the switch, so "Webinar" maps to TalkProduct.Webinar; null matches no
            // case and goes to default.
            switch (tariffName?.ToLowerInvariant())
            {
                case Webinar:
                    return TalkProduct.Webinar;
                case Broadcast:
                    return TalkProduct.Broadcast;
                case Trial:
                    return TalkProduct.VcsTrial;
                case StreamTrial:
                    return TalkProduct.StreamTrial;
                default:
                {
                    // This lookup uses the original, non-lowercased name, so "prof" gives VcsTrial
                    // while "Prof" falls through to Demo.
                    if (VcsPaidTariffNames.Contains(tariffName))
                        return TalkProduct.VcsTrial; //у платного тарифа есть только Vcs, Stream и прочие продукты не различимы
                    break;
                }
            }

            // Reached by null, free, no_tariff and every unknown name.
            return TalkProduct.Demo;
        }

        public static string GetTrialTariffName(BillingProduct billingProduct)
        {
            // Every product other than Stream, VCS included, gets the VCS trial name.
            return billingProduct == BillingProduct.Stream ? StreamTrial : Trial;
        }
    }
}
