/*
 * Central catalogue of requisite keys: most public constants are "scope/..." strings tagged with
 * attributes that mark them as user, organization, user-group or organization-group requisites,
 * some also as unique or as a collection. The static constructor hands this type to
 * RequisiteNames.GetFromConstsOf once, and the public getters only return category lists from the
 * resulting object. Because the keys are const, reading one does not run the static constructor;
 * only the getters do.
 */
using System.Collections.Generic;
using System.Linq;

namespace Portal.Requisites
{
    public static partial class ScopeRequisites
    {
        /// <summary>
        /// Every key in both parts of the class starts with this, directly or through AdSync or
        /// Trusted's Scope; changing it changes every stored key name, and since these are const,
        /// consumers see the change only after they rebuild.
        /// </summary>
        public const string CommonPrefix = "scope/";

        #region User requisites

        /// <summary>
        /// User keys mostly follow "scope/&lt;segment&gt;/&lt;leaf&gt;"; this one is
        /// "scope/extern/accounts" and carries only the User attribute.
        /// </summary>
        [User]
        public const string ExternAccounts = CommonPrefix + "extern/accounts";

        /// <summary>
        /// Segments may contain hyphens or dots, as in "scope/extern/denorm/user-group"; they are
        /// used verbatim.
        /// </summary>
        [User]
        public const string ExternDenormUserGroup = CommonPrefix + "extern/denorm/user-group";

        [User]
        public const string AdkUserIds = CommonPrefix + "adk/userids";
        
        [User]
        public const string EdiUserIds = CommonPrefix + "edi/userids";

        [User]
        public const string DiadocMain = CommonPrefix + "diadoc/main";

        [User]
        public const string AdkMain = CommonPrefix + "adk/main";

        [User]
        public const string AdkReviseUserIds = CommonPrefix + "adk.revise/userids";

        [User]
        public const string AdkReviseMain = CommonPrefix + "adk.revise/main";

        [User]
        public const string AdkRevisePartyIds = CommonPrefix + "adk.revise/partyids";

        [User]
        public const string ZakupkiMain = CommonPrefix + "zakupki/main";

        [User]
        public const string DiadocMaster = CommonPrefix + "diadoc/master";

        [User]
        public const string KopfMain = CommonPrefix + "kopf/main";

        [User]
        public const string KopfRevoked = CommonPrefix + "kopf/revoked";

        [User]
        public const string KopfMaster = CommonPrefix + "kopf/master";

        [User]
        public const string KopfDatauserid = CommonPrefix + "kopf/datauserid";

        [User]
        public const string KopfRotten = CommonPrefix + "kopf/rotten";

        [User]
        public const string KopfAccounts = CommonPrefix + "kopf/accounts";

        [User]
        public const string EvrikaMain = CommonPrefix + "evrika/main";

        [User]
        public const string EvrikaUserId = CommonPrefix + "evrika/userid";
        
        [User]
        public const string EvrikaMaster = CommonPrefix + "evrika/master";

        [User]
        public const string EvrikaBillyNeeded = CommonPrefix + "evrika/billyneeded";

        [User]
        public const string KembMain = CommonPrefix + "kemb/main";

        [User]
        public const string FocusMain = CommonPrefix + "focus/main";
        
        [User]
        public const string FocusDeleted = CommonPrefix + "focus/deleted";
        
        [User]
        public const string ExpertMain = CommonPrefix + "expert/main";

        [User]
        public const string ExpertCompanyTitle = CommonPrefix + "expert/company_title";

        [User]
        public const string KonturRuMain = CommonPrefix + "kontur.ru/main";

        [User]
        public const string OtchetRuMain = CommonPrefix + "otchetru/main";

        [User]
        public const string RevisendsMain = CommonPrefix + "revisends/main";

        [User]
        public const string RevisendsAdmin = CommonPrefix + "revisends/admin";

        [User]
        public const string ZakupkiPromocode = CommonPrefix + "zakupki/promocode";

        [User]
        public const string ZakupkiPhone = CommonPrefix + "zakupki/phone";

        [User]
        public const string ZakupkiSalescode = CommonPrefix + "zakupki/salescode";

        [User]
        public const string FreekonturOrgId = CommonPrefix + "freekontur/orgid";

        [User]
        public const string FmsMain = CommonPrefix + "fms/main";

        [User]
        public const string PiiRole = CommonPrefix + "pii/role";

        [User]
        public const string PiiMain = CommonPrefix + "pii/main";

        [User]
        public const string FlMain = CommonPrefix + "fl/main";

        [User]
        public const string NormativAccountId = CommonPrefix + "normativ/accountid";

        /// <summary>
        /// Почта подтверждена
        /// </summary>
        [User]
        public const string FreekonturEmailConfirmed = CommonPrefix + "freekontur/emailconfirmed";

        /// <summary>
        /// Телефон подтвержден
        /// </summary>
        [User]
        public const string FreekonturPhoneConfirmed = CommonPrefix + "freekontur/phoneconfirmed";

        /// <summary>
        /// Отчество
        /// </summary>
        [User]
        public const string FreekonturMiddleName = CommonPrefix + "freekontur/middlename";

        /// <summary>
        /// Фамилия
        /// </summary>
        [User]
        public const string FreekonturLastname = CommonPrefix + "freekontur/lastname";

        /// <summary>
        /// Имя
        /// </summary>
        [User]
        public const string FreekonturFirstname = CommonPrefix + "freekontur/firstname";

        /// <summary>
        /// ИНН
        /// </summary>
        [User]
        public const string FreekonturInnfl = CommonPrefix + "freekontur/innfl";

        /// <summary>
        /// Дата последних посещений
        /// </summary>
        [User]
        public const string EvrikaLastVisitDate = CommonPrefix + "evrika/lastvisitdate ";

        [User]
        public const string KopfAdmin = CommonPrefix + "kopf/admin";

        [User]
        public const string UserPropsSetpasswordDate = CommonPrefix + "userprops/setpassword/date";

        [User]
        public const string UserPropsSetpasswordId = CommonPrefix + "/userprops/setpassword/id";

        /// <summary>
        /// Флаг, указывающий, что с данным пользователем работает Edi
        /// </summary>
        [User]
        public const string EdiMain = CommonPrefix + "edi/main";

        /// <summary>
        /// Идентификатор учетной записи пользователя внутри фирмы внутренней системы (я.р.п. Кид организации)
        /// </summary>
        [User]
        public const string KidUserOrgId = CommonPrefix + "kid/user-org-id";

        /// <summary>
        /// Идентификатор учетной записи администратора организации внутри фирмы внутренней системы (я.р.п. Кид организации)
        /// </summary>
        [User]
        public const string KidAdminOrgId = CommonPrefix + "kid/admin-org-id";

        [User]
        public const string KonturCryptoMain = CommonPrefix + "konturcrypto/main";

        [User]
        public const string OfdOrganizations = CommonPrefix + "ofd/organizations";

        [User]
        public const string OfdBlockedOrganizations = CommonPrefix + "ofd/blocked-organizations";

        [User]
        public const string OfdProjectOrganizations = CommonPrefix + "ofd-project/organizations";

        [User]
        public const string AuthUntrustedCertificates = CommonPrefix + "auth/untrusted-certificates";

        [User]
        public const string PersonalDataIds = CommonPrefix + "personal-data/ids";

        /// <summary>
        /// Перечисление идентификаторов сервисов, доступных пользователю
        /// </summary>
        [User]
        public const string CerberusServices = CommonPrefix + "cerberus";

        /// <summary>
        /// Перечисление идентификаторов сервисов, где пользователю будет выдаваться роль "Администратор"
        /// </summary>
        [User]
        public const string CerberusAdministrationRoles = CommonPrefix + "cerberus/cerberus";

        /// <summary>
        /// Аккаунт из ActiveDirectory, связанный с пользователем Портала.
        /// </summary>
        [User]
        public const string AdSync = CommonPrefix + "ad";
        /// <summary>
        /// SamAccountName. Логин пользователя в домене ActiveDirectory.
        /// </summary>
        [User]
        public const string AdLogin = AdSync + "/login";
        /// <summary>
        /// Почта (атрибут адреса) аккаунта из ActiveDirectory.
        /// </summary>
        [User]
        public const string AdEmail = AdSync + "/email";
        /// <summary>
        /// ObjectSid аккаунта.
        /// </summary>
        [User]
        public const string AdSid = AdSync + "/object-sid";
        /// <summary>
        /// Должность пользователя в ActiveDirectory.
        /// </summary>
        [User]
        public const string AdTitle = AdSync + "/title";
        /// <summary>
        /// Является ли доменная Учетная запись сервисной.
        /// </summary>
        [User]
        public const string AdIsServiceAccount = AdSync + "/is-service-account";
        /// <summary>
        /// Является ли сотрудник внешним.
        /// </summary>
        [User]
        public const string AdIsOutstaffAccount = AdSync + "/is-outstaff";
        #endregion

        #region Group requisites
        #region Organizations

        /// <summary>
        /// These three repeat values that the nested Trusted class also defines (InnKey, KppKey,
        /// DissolvedKey); both names give the same string.
        /// </summary>
        [Organization]
        public const string GovInn = CommonPrefix + "gov/inn";

        [Organization]
        public const string GovKpp = CommonPrefix + "gov/kpp";

        [Organization]
        public const string GovDissolved = CommonPrefix + "gov/status/dissolved";
        #endregion

        #region UserGroups
        /// <summary>
        /// The only UserGroup key in this class without UniqueRequisite; the other UserGroup keys
        /// below are all marked unique.
        /// </summary>
        [UserGroup]
        public const string PandoraSyncRoleName = CommonPrefix + "pandorasync/role-name";
        #endregion

        /// <summary>
        /// Tagged User even though it sits between group regions; #region blocks carry no meaning
        /// for the compiler.
        /// </summary>
        [User]
        public const string AuthAllowedForTrusted = CommonPrefix + "auth/allowed-for-trusted";

        #region КабУЦ

        /// <summary>
        /// Three keys in this block share the "scope/portal/kabuc-integration/" path; the middle
        /// two do not.
        /// </summary>
        [User]
        public const string PortalCabucIntegrationRcId = CommonPrefix + "portal/kabuc-integration/rcid";

        [User]
        public const string CorpId = CommonPrefix + "external/corp-id";

        /// <summary>
        /// Named as a prefix but tagged User like a key, with the value "scope/external-bound".
        /// </summary>
        [User]
        public const string ExternalBoundPrefix = CommonPrefix + "external-bound";

        /// <summary>
        /// Collection marks this key, the form-id key below and two more after the unique block as
        /// holding a collection; GetCollectionRequisites returns that category.
        /// </summary>
        [User, Collection]
        public const string PortalCabucIntegrationCertificates = CommonPrefix + "portal/kabuc-integration/certificates";

        [User, Collection]
        public const string PortalCabucIntegrationFormId = CommonPrefix + "portal/kabuc-integration/form-id";
        #endregion

        #region Уникальные требования

        /// <summary>
        /// Each of these five is tagged both UserGroup and UniqueRequisite, so it belongs to two
        /// categories at once; the unique tag also appears alongside User and Organization further
        /// down, so uniqueness does not depend on the object kind.
        /// </summary>
        [UserGroup, UniqueRequisite]
        public const string PartnerServiceCenterCode = CommonPrefix + "partner/sc-code";

        [UserGroup, UniqueRequisite]
        public const string DomainGroupSid = CommonPrefix + "ad/domain-group-sid";

        /// <summary>
        /// Values are "scope/ad/domain-subtree" and, below, "scope/ad/domain-department"; they
        /// share the "scope/ad" path with the AdSync user keys but are group requisites.
        /// </summary>
        [UserGroup, UniqueRequisite]
        public const string DomainOrganizationUnitSubtree = CommonPrefix + "ad/domain-subtree";

        [UserGroup, UniqueRequisite]
        public const string DomainDepartment = CommonPrefix + "ad/domain-department";

        [UserGroup, UniqueRequisite]
        public const string PandoraSyncRoleId = CommonPrefix + "pandorasync/role-id";
        #endregion

        [User, Collection]
        public const string ElbaMain = CommonPrefix + "elba/main";
        
        /// <summary>
        /// Last of the four Collection keys in this class; each of them also carries User.
        /// </summary>
        [User, Collection]
        public const string KidBindings = CommonPrefix + "kid/bindings";

        [User, UniqueRequisite]
        public const string FocusUser = CommonPrefix + "focus/user";
        
        /// <summary>
        /// AdSync is "scope/ad", so this key is "scope/ad/unique-name", a sibling of the login,
        /// email and sid keys built on the same base.
        /// </summary>
        [User, UniqueRequisite]
        public const string AdSamName = AdSync + "/unique-name";

        #endregion

        #region Общие УТ

        #region СПАРК
        /// <summary>
        /// From here on the keys are Organization-tagged and unique, except ContactsObjectUniq,
        /// which is OrganizationGroup, and the last two keys, which lack UniqueRequisite.
        /// </summary>
        [Organization, UniqueRequisite]
        public const string SpectrInn = CommonPrefix + "spectr/inn";
        #endregion

        #region Организатор

        [Organization, UniqueRequisite]
        public const string OrganizatorUniq = CommonPrefix + "organizator/uniqrequisite";

        [Organization, UniqueRequisite]
        public const string OrganizatorFocusAbonentid = CommonPrefix + "organizator/product" + CommonPrefix + "focus/abonentid";
        #endregion

        #region КТ (справочник контактов)
        //Невозможно создание реквизитов с обьектом значением, ссылающимся на другой реквизит
        [Organization, UniqueRequisite]
        public const string ContactsValueUniq = CommonPrefix + "contacts/valueuniq";

        /// <summary>
        /// The only constant in this class tagged OrganizationGroup; its value is
        /// "scope/contacts/objectuniq".
        /// </summary>
        [OrganizationGroup, UniqueRequisite]
        public const string ContactsObjectUniq = CommonPrefix + "contacts/objectuniq";
        #endregion

        #region Абоненты

        /// <summary>
        /// Keys under "scope/abonents/kz" and "scope/abonents/by"; both are unique organization
        /// requisites.
        /// </summary>
        [Organization, UniqueRequisite]
        public const string AbonentsKazakhBin = CommonPrefix + "abonents/kz/bin";

        [Organization, UniqueRequisite]
        public const string AbonentsBelarusUnp = CommonPrefix + "abonents/by/unp";
        #endregion

        #region Евразия

        [Organization, UniqueRequisite]
        public const string ExternEvrikaOrgId = CommonPrefix + "extern/evrika-org-id";
        #endregion

        #region Внешняя система Focus
        [Organization]
        public const string FocusPartners = CommonPrefix + "focus/partners";
        #endregion

        #region Внешняя система Численность сотрудников

        /// <summary>
        /// Value "scope/extern/okpo", distinct from Trusted's OkpoKey "scope/gov/okpo".
        /// </summary>
        [Organization]
        public const string ExternOkpo = CommonPrefix + "extern/okpo";
        #endregion
        #endregion

        #region Cерверисы-Авторы Реквизитов
        /// <summary>
        /// Unlike the other keys, it ends with a slash and carries no attribute;
        /// CerberusAdministrationRoles ("scope/cerberus/cerberus") begins with it, while
        /// CerberusServices ("scope/cerberus") does not.
        /// </summary>
        public const string CerberusPrefix = CommonPrefix + "cerberus/";

        #endregion

        /// <summary>
        /// Built once and then only read; every getter below returns a member of it, with
        /// GetGroupRequisites combining two.
        /// </summary>
        private static readonly RequisiteNames requisiteNames;

        static ScopeRequisites()
        {
            // If this call throws, the type fails to initialize and every later getter call throws
            // TypeInitializationException; the const keys stay readable because they are inlined.
            requisiteNames = RequisiteNames.GetFromConstsOf(typeof(ScopeRequisites));
        }

        /// <summary>
        /// Получает список всех пользовательских реквизитов.
        /// </summary>
        public static IEnumerable<string> GetUserRequisites()
        {
            // Like the other getters, this does no work of its own beyond reading the prebuilt
            // lists.
            return requisiteNames.UserRequisites;
        }

        /// <summary>
        /// Получает список всех организационных реквизитов.
        /// </summary>
        public static IEnumerable<string> GetOrganizationRequisites()
        {
            return requisiteNames.OrganizationRequisites;
        }

        /// <summary>
        /// Получает список всех реквизитов групп.
        /// </summary>
        public static IEnumerable<string> GetGroupRequisites()
        {
            // Union is lazy and drops duplicates, so a key tagged both UserGroup and
            // OrganizationGroup would appear once; the sequence is re-evaluated on each
            // enumeration.
            return requisiteNames.UserGroupRequisites.Union(requisiteNames.OrganizationGroupRequisites);
        }

        /// <summary>
        /// Получает список всех реквизитов пользовательских групп.
        /// </summary>
        public static IEnumerable<string> GetUserGroupRequisites()
        {
            // Returns the UserGroup category on its own, the first operand of the union in
            // GetGroupRequisites.
            return requisiteNames.UserGroupRequisites;
        }

        /// <summary>
        /// Получает список всех реквизитов групп организаций.
        /// </summary>
        public static IEnumerable<string> GetOrganizationGroupRequisites()
        {
            // Returns the OrganizationGroup category, the second operand of that union.
            return requisiteNames.OrganizationGroupRequisites;
        }

        /// <summary>
        /// Получает список реквизитов, которые должны быть уникальными в рамках объекта.
        /// </summary>
        public static IEnumerable<string> GetUniqueRequisites()
        {
            return requisiteNames.UniqueRequisites;
        }

        /// <summary>
        /// Получает список реквизитов, которые представляют из себя коллекцию.
        /// </summary>
        public static IEnumerable<string> GetCollectionRequisites()
        {
            // Four User keys in this class carry the Collection tag.
            return requisiteNames.CollectionRequisites;
        }

    }
}
