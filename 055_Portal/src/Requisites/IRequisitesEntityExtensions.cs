/*
 * Typed readers over an entity's auxiliary requisites. Each reads one AuxiliaryRequisites key from
 * entity.Requisites and converts it to a service name, Guid, date, int, flag or Guid list. The
 * public readers return nullable or sequence results, while the internal alias-target and
 * incarnation readers return a plain Guid.
 */
using System;
using System.Collections.Generic;

namespace Portal.Requisites
{
    public static class IRequisitesEntityExtensions
    {
        /// <summary>
        /// Passed as the separators to GetGuidSequence for every list-valued key: groups, merged
        /// entities and merged incarnations.
        /// </summary>
        private static readonly char[] ListSeparators = new[] { ';', ' ' };

        public static string GetCreatedByService(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetValueOrNull(AuxiliaryRequisites.CreatedByService);
        }

        public static Guid? GetCreatedByUser(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetGuidOrNull(AuxiliaryRequisites.CreatedByUser);
        }

        public static DateTime? GetCreatedAt(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetDateTimeOrNull(AuxiliaryRequisites.CreatedAt);
        }

        public static int? GetVersion(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetIntOrNull(AuxiliaryRequisites.Version);
        }

        public static IEnumerable<Guid> GetGroups(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetGuidSequence(AuxiliaryRequisites.Groups, ListSeparators);
        }

        public static Guid? GetOwnedByUser(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetGuidOrNull(AuxiliaryRequisites.OwnedByUser);
        }

        internal static bool IsAlias(this IRequisitesEntity entity)
        {
            // An entity counts as an alias when its merged-to requisite has a non-empty value;
            // GetAliasTarget reads that same key as a Guid.
            return entity.Requisites.HasNotEmptyValue(AuxiliaryRequisites.MergedTo);
        }

        internal static Guid GetAliasTarget(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetGuidValue(AuxiliaryRequisites.MergedTo);
        }

        internal static bool IsDeleted(this IRequisitesEntity entity)
        {
            // The && short-circuits: when HasNotEmptyValue is false, GetBooleanValue is never
            // called and the entity reads as not deleted.
            return entity.Requisites.HasNotEmptyValue(AuxiliaryRequisites.IsDeleted) && entity.Requisites.GetBooleanValue(AuxiliaryRequisites.IsDeleted);
        }

        internal static IEnumerable<Guid> GetMergedEntities(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetGuidSequence(AuxiliaryRequisites.MergedEntities, ListSeparators);
        }

        internal static Guid GetIncarnation(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetGuidValue(AuxiliaryRequisites.Incarnation);
        }

        internal static IEnumerable<Guid> GetMergedIncarnations(this IRequisitesEntity entity)
        {
            return entity.Requisites.GetGuidSequence(AuxiliaryRequisites.MergedIncarnations, ListSeparators);
        }
    }
}
