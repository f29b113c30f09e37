/*
 * Defines the portal's base requisite names as string constants of the form "base/…", tagged with
 * attributes such as User, Organization, UserGroup, Collection or UniqueRequisite. The static
 * constructor passes this type to RequisiteNames.GetFromConstsOf once, and every getter returns a
 * collection from that single result. GetAllRequisites and GetGroupRequisites merge several of
 * those collections on each call. The names providers later in this document read these getters to
 * list the base requisites for users, organizations, representatives and groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portal.Requisites
{
    public static class BaseRequisites
    {
        /// <summary>
        /// Every constant below starts with this prefix, so all base requisite names fall under
        /// "base/".
        /// </summary>
        public const string CommonPrefix = "base/";
        /// <summary>
        /// Nested under CommonPrefix to give legal-entity-only names. For example, Kpp becomes
        /// "base/legal/kpp".
        /// </summary>
        private const string LegalPrefix = "legal/";
        private const string IndividualPrefix = "individual/";
        /// <summary>
        /// Assigned only in the static constructor and never replaced, so all getters read the same
        /// instance.
        /// </summary>
        private static readonly RequisiteNames requisiteNames;

        #region user

        [User]
        public const string FirstName = CommonPrefix + "firstname";

        [User]
        public const string LastName = CommonPrefix + "lastname";

        [User]
        public const string MiddleName = CommonPrefix + "middlename";

        [User]
        [UniqueRequisite]
        public const string Login = CommonPrefix + "login";

        [User]
        [UniqueRequisite]
        public const string Snils = CommonPrefix + "snils";

        [User]
        [UniqueRequisite]
        public const string Phone = CommonPrefix + "phone";

        [User]
        public const string Password = CommonPrefix + "password";

        [User]
        public const string Email = CommonPrefix + "email";

        [User]
        public const string Innfl = CommonPrefix + "innfl";

        [User]
        [UniqueRequisite]
        public const string SocialFacebookId = CommonPrefix + "social/facebook/id";

        [User]
        [UniqueRequisite]
        public const string SocialOdnoklassnikiId = CommonPrefix + "social/odnoklassniki/id";

        [User]
        [UniqueRequisite]
        public const string SocialVkontakteId = CommonPrefix + "social/vkontakte/id";

        [User]
        [UniqueRequisite]
        public const string SocialTwitterId = CommonPrefix + "social/twitter/id";

        [User]
        public const string Auth2Factor = CommonPrefix + "auth2factor";

        [User]
        public const string Salt = CommonPrefix + "salt";

        [User]
        [Collection]
        public const string LoginCertificates = CommonPrefix + "certificates-login";

        [User]
        public const string UntiedLoginCertificates = CommonPrefix + "untied-login-certificates";

        [User]
        public const string ConfirmedCertificates = CommonPrefix + "confirmed-certificates";

        [User]
        public const string AllCertificates = CommonPrefix + "all-certificates";

        /// <summary>
        /// Базовый реквизит для конструирования реквизитов доменных сервисов
        /// </summary>
        [User]
        [Services]
        [UniqueRequisite]
        public const string AuthPrefix = CommonPrefix + "auth";

        /// <summary>
        /// The value "base/donotbypass2factor" is a separate name from Auth2Factor
        /// ("base/auth2factor"), not a path under it.
        /// </summary>
        [User]
        public const string DoNotBypass2Factor = CommonPrefix + "donotbypass2factor";

        /// <summary>
        /// The value "base/auth/external" lies under AuthPrefix's value "base/auth", but it is its
        /// own tagged constant.
        /// </summary>
        [User]
        [Collection]
        public const string AuthExternal = CommonPrefix + "auth/external";

        [User]
        public const string PhoneConfirmedAt = CommonPrefix + "phone/confirmed-at";

        [User]
        public const string LoginConfirmedAt = CommonPrefix + "login/confirmed-at";

        #endregion user

        #region organization

        [Organization]
        public const string Ogrn = CommonPrefix + "ogrn";

        [Organization]
        public const string FullName = CommonPrefix + "fullname";

        [Organization]
        public const string ShortName = CommonPrefix + "shortname";

        [Organization]
        public const string Inn = CommonPrefix + "inn";

        [Organization]
        public const string Trusted = CommonPrefix + "trusted";

        [Organization]
        public const string Okved = CommonPrefix + "okved";

        [Organization]
        public const string Okato = CommonPrefix + "okato";

        [Organization]
        public const string Oktmo = CommonPrefix + "oktmo";

        [Organization]
        public const string Okpo = CommonPrefix + "okpo";

        [Organization]
        public const string Okfs = CommonPrefix + "okfs";

        [Organization]
        public const string Okopf = CommonPrefix + "okopf";

        [Organization]
        public const string Ifns = CommonPrefix + "ifns";

        [Organization]
        public const string Togs = CommonPrefix + "togs";

        /// <summary>
        /// Регистрационный код территориального фонда ПФ
        /// </summary>
        [Organization]
        public const string Upfr = CommonPrefix + "upfr";

        /// <summary>
        /// Регистрационный номер в ПФР
        /// </summary>
        [Organization]
        public const string PfrRegistrationNumber = CommonPrefix + "pfrregnumber";

        /// <summary>
        /// Built from both prefixes: "base/" + "legal/" + "kpp" gives "base/legal/kpp".
        /// </summary>
        [Organization]
        [LegalOrganizationRequisite]
        public const string Kpp = CommonPrefix + LegalPrefix + "kpp";

        [Organization]
        [LegalOrganizationRequisite]
        public const string Mri = CommonPrefix + LegalPrefix + "mri";

        /// <summary>
        /// "base/individual/lastname" is kept apart from the user's "base/lastname" by the extra
        /// IndividualPrefix segment.
        /// </summary>
        [Organization]
        [IndividualOrganizationRequisite]
        public const string IndividualLastName = CommonPrefix + IndividualPrefix + "lastname";

        [Organization]
        [IndividualOrganizationRequisite]
        public const string IndividualFirstName = CommonPrefix + IndividualPrefix + "firstname";

        [Organization]
        [IndividualOrganizationRequisite]
        public const string IndividualMiddleName = CommonPrefix + IndividualPrefix + "middlename";

        [Organization]
        [IndividualOrganizationRequisite]
        public const string IndividualPfrRegistrationNumber = CommonPrefix + IndividualPrefix + "pfrregnumber";

        #endregion organization

        #region group

        /// <summary>
        /// The only constant carrying both UserGroup and OrganizationGroup, so "base/name" can come
        /// from both group sources in the merging getters.
        /// </summary>
        [UserGroup]
        [OrganizationGroup]
        public const string Name = CommonPrefix + "name";

        [UserGroup]
        public const string Secured = CommonPrefix + "secured";

        #endregion group

        /// <summary>
        /// Runs once, before the first static method call. Reading a const such as
        /// BaseRequisites.Login is compiled in as a literal and does not trigger it.
        /// </summary>
        static BaseRequisites()
        {
            requisiteNames = RequisiteNames.GetFromConstsOf(typeof(BaseRequisites));
        }

        public static IEnumerable<string> GetUserRequisites()
        {
            return requisiteNames.UserRequisites;
        }

        public static IEnumerable<string> GetAllOrganizationsRequisites()
        {
            return requisiteNames.OrganizationRequisites;
        }

        public static ISet<string> GetLegalOrganizationRequisites()
        {
            return requisiteNames.LegalOrganizationRequistes;
        }

        public static ISet<string> GetIndividualOrganizationRequisites()
        {
            return requisiteNames.IndividualOrganizationRequisites;
        }

        public static IEnumerable<string> GetRepresentativeRequisites()
        {
            return requisiteNames.RepresentativeRequisites;
        }

        /// <summary>
        /// The result is lazy, so it is rebuilt on each enumeration. Distinct with
        /// OrdinalIgnoreCase keeps the first occurrence of each name, so "base/name" from both
        /// group sources is yielded once, and names differing only in case count as duplicates.
        /// </summary>
        public static IEnumerable<string> GetAllRequisites()
        {
            return GetUserRequisites()
                .Concat(GetAllOrganizationsRequisites())
                .Concat(GetRepresentativeRequisites())
                .Concat(GetUserGroupRequisites())
                .Concat(GetOrganizationGroupRequisites())
                .Distinct(StringComparer.OrdinalIgnoreCase);
        }

        public static IEnumerable<string> GetCollectionRequisites()
        {
            return requisiteNames.CollectionRequisites;
        }

        public static IEnumerable<string> GetUniqueRequisites()
        {
            return requisiteNames.UniqueRequisites;
        }

        /// <summary>
        /// UserNamesProvider intersects this with GetUserRequisites and appends a service name to
        /// each match, turning "base/auth" into "base/auth/&lt;service&gt;".
        /// </summary>
        public static IEnumerable<string> GetServiceBasesBaseRequisitePrefixes()
        {
            return requisiteNames.ServiceBasedBaseRequisitesPrefixes;
        }

        /// <summary>
        /// Union uses the default case-sensitive comparer, unlike GetAllRequisites, so "base/name"
        /// appears once here only when both sources spell it identically.
        /// </summary>
        public static IEnumerable<string> GetGroupRequisites()
        {
            return requisiteNames.UserGroupRequisites.Union(requisiteNames.OrganizationGroupRequisites);
        }

        public static IEnumerable<string> GetUserGroupRequisites()
        {
            return requisiteNames.UserGroupRequisites;
        }

        public static IEnumerable<string> GetOrganizationGroupRequisites()
        {
            return requisiteNames.OrganizationGroupRequisites;
        }
    }
}
