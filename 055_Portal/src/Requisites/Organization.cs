/*
 * An organization is a Guid id plus a required requisites set, with extension checks that read
 * "base/trusted" and "base/inn".
 */
using System;
using Newtonsoft.Json;

namespace Portal.Requisites
{
    [JsonObject(ItemRequired = Required.Always)]
    public class Organization : IEntity, IRequisitesEntity
    {
        public Organization(Guid id, Requisites requisites)
        {
            // Null requisites are rejected here, so the extensions below dereference Requisites
            // directly.
            if (requisites == null)
                throw new ArgumentNullException("requisites");

            Id = id;
            Requisites = requisites;
        }

        public Guid Id { get; private set; }
        public Requisites Requisites { get; private set; }
    }

    public static class OrganizationExtensions
    {
        public static bool IsTrusted(this Organization organization)
        {
            // Same short-circuit shape as the deleted check: with no non-empty value there is no
            // boolean parse, and the result is false.
            return organization.Requisites.HasNotEmptyValue("base/trusted") && organization.Requisites.GetBooleanValue("base/trusted");
        }

        public static bool IsLegalEntity(this Organization organization)
        {
            // The legal-entity and entrepreneur checks differ only in the inn length they ask for,
            // 10 or 12.
            return organization.Requisites.HasValueOfLength("base/inn", 10);
        }

        public static bool IsIndividualEntrepreneur(this Organization organization)
        {
            return organization.Requisites.HasValueOfLength("base/inn", 12);
        }
    }
}
