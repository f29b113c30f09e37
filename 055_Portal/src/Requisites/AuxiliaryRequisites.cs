using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable InconsistentNaming

namespace Portal.Requisites
{
    /// <summary>
    /// Marker attributes on the constants below select which entity lists each requisite name
    /// appears in; a name can carry several of them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class IndividualOrganizationRequisite : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    internal class LegalOrganizationRequisite : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    internal class OrganizationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    internal class OrganizationGroupAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    internal class RepresentativeAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    internal class ServicesAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SessionAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SessionTypeAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class UniqueRequisiteAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    internal class UserAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    internal class UserGroupAttribute : Attribute { }

    /// <summary>
    /// Вспомогательные требования.
    /// Не определяют параметров сущности,
    /// а управляют поведением системы.
    /// </summary>
    public static class AuxiliaryRequisites
    {
        public const string CommonPrefix = "auxiliary/";

        /// <summary>
        /// The lists are built by reflection over the constants of this class. A new requisite is
        /// listed only if it is a const field with at least one marker attribute.
        /// </summary>
        private static readonly RequisiteNames requisiteNames = RequisiteNames.GetFromConstsOf(typeof(AuxiliaryRequisites));


        /// <summary>
        /// Дата и время создания.
        /// Значение: строковое представление момента UTC.
        /// </summary>
        [Organization]
        [Representative]
        [UserGroup]
        [OrganizationGroup]
        [User]
        public const string CreatedAt = CommonPrefix + "created-at";

        /// <summary>
        /// Сервис-создатель.
        /// Значение: имя сервиса.
        /// </summary>
        [UserGroup]
        [Representative]
        [OrganizationGroup]
        [User]
        [Organization]
        public const string CreatedByService = CommonPrefix + "created-by-service";

        /// <summary>
        /// Пользователь-создатель.
        /// Значение: идентификатор пользователя.
        /// </summary>
        [User]
        [Organization]
        [Representative]
        [UserGroup]
        [OrganizationGroup]
        public const string CreatedByUser = CommonPrefix + "created-by-user";

        /// <summary>
        /// Пользователь-владелец.
        /// Значение: идентификатор пользователя.
        /// </summary>
        [OrganizationGroup]
        [UserGroup]
        [Organization]
        [User]
        public const string OwnedByUser = CommonPrefix + "owned-by-user";

        /// <summary>
        /// Дата и время последнего редактирования.
        /// Значение: строковое представление момента UTC.
        /// </summary>
        [User]
        [Organization]
        [Representative]
        [UserGroup]
        [OrganizationGroup]
        public const string EditedAt = CommonPrefix + "edited-at";

        /// <summary>
        /// Дата и время последней смены пароля.
        /// Значение: строковое представление момента UTC.
        /// </summary>
        [User]
        public const string PasswordChangedDate = CommonPrefix + "password-change-date";

        /// <summary>
        /// Сервис-редактор.
        /// Значение: имя сервиса.
        /// </summary>
        [OrganizationGroup]
        [UserGroup]
        [Representative]
        [User]
        [Organization]
        public const string EditedByService = CommonPrefix + "edited-by-service";

        /// <summary>
        /// Пользователь-редактор.
        /// Значение: идентификатор пользователя.
        /// </summary>
        [User]
        [Organization]
        [Representative]
        [UserGroup]
        [OrganizationGroup]
        public const string EditedByUser = CommonPrefix + "edited-by-user";

        /// <summary>
        /// Версия.
        /// </summary>
        [OrganizationGroup]
        [Representative]
        [UserGroup]
        [Organization]
        [User]
        public const string Version = CommonPrefix + "version";

        /// <summary>
        /// Флаг-признак удаленности.
        /// Значение: true, если удалена, иначе - false или отсутствует.
        /// </summary>
        [User]
        [Organization]
        public const string IsDeleted = CommonPrefix + "is-deleted";

        /// <summary>
        /// Дата и время удаления.
        /// Значение: строковое представление момента UTC.
        /// </summary>
        [User]
        [Organization]
        public const string DeletedAt = CommonPrefix + "deleted-at";

        /// <summary>
        /// Сервис-удалитель.
        /// Значение: имя сервиса.
        /// </summary>
        [User]
        [Organization]
        public const string DeletedByService = CommonPrefix + "deleted-by-service";

        /// <summary>
        /// Пользователь-удалитель.
        /// Значение: идентификатор пользователя.
        /// </summary>
        [User]
        [Organization]
        public const string DeletedByUser = CommonPrefix + "deleted-by-user";

        /// <summary>
        /// Флаг, показывающий, удален ли пользователь.
        /// Значение: true, если удален, иначе - false.
        /// </summary>
        [Representative]
        public const string UserDeleted = CommonPrefix + "user-deleted";

        /// <summary>
        /// Флаг, показывающий, удалена ли организация.
        /// Значение: true, если удалена, иначе - false.
        /// </summary>
        [Representative]
        public const string OrganizationDeleted = CommonPrefix + "org-deleted";

        /// <summary>
        /// Дата и время восстановления
        /// Значение: строковое представление момента UTC
        /// </summary>
        [Organization]
        [User]
        public const string RestoredAt = CommonPrefix + "restored-at";

        /// <summary>
        /// Сервис-пользователь, выполнивший восстановление
        /// Значение: имя сервиса
        /// </summary>
        [User]
        [Organization]
        public const string RestoredByService = CommonPrefix + "restored-by-service";

        /// <summary>
        /// Пользователь, совершивший восстановление
        /// Значение: идентификатор пользователя
        /// </summary>
        [User]
        [Organization]
        public const string RestoredByUser = CommonPrefix + "restored-by-user";

        /// <summary>
        /// Сущность, на которую заменена данная
        /// Значение: Id сущности
        /// </summary>
        [Organization]
        [User]
        public const string MergedTo = CommonPrefix + "merged-to";

        /// <summary>
        /// Дата и время слияния
        /// Значение: строковое представление момента UTC
        /// </summary>
        [User]
        [Organization]
        public const string MergedAt = CommonPrefix + "merged-at";

        /// <summary>
        /// Сервис, выполнивший слияние
        /// Значение: имя сервиса
        /// </summary>
        [Organization]
        [User]
        public const string MergedByService = CommonPrefix + "merged-by-service";

        /// <summary>
        /// Пользователь, выполнивший слияние
        /// Значение: идентификатор пользователя
        /// </summary>
        [Organization]
        [User]
        public const string MergedByUser = CommonPrefix + "merged-by-user";

        /// <summary>
        /// Объединяемые сущности
        /// Значение: Guid-ы сущностей
        /// </summary>
        [Organization]
        [User]
        public const string MergedEntities = CommonPrefix + "merged-entities";

        /// <summary>
        /// Applies to users and user groups only, unlike merged-entities, which applies to users
        /// and organizations. The value is a list of Guids, read with ';' or ' ' as separators.
        /// </summary>
        [User]
        [UserGroup]
        public const string MergedIncarnations = CommonPrefix + "merged-incarnations";

        /// <summary>
        /// Группы, в которых состоит сущность
        /// </summary>
        [User]
        [Organization]
        public const string Groups = CommonPrefix + "groups";

        /// <summary>
        /// Read as a single Guid, which must be present when read.
        /// </summary>
        [User]
        [UserGroup]
        public const string Incarnation = CommonPrefix + "incarnation";

        public static IEnumerable<string> GetUserRequisites() => requisiteNames.UserRequisites;

        public static IEnumerable<string> GetOrganizationRequisites() => requisiteNames.OrganizationRequisites;

        public static IEnumerable<string> GetRepresentativeRequisites() => requisiteNames.RepresentativeRequisites;
        /// <summary>
        /// No constant in this class carries the Collection marker, so this list comes out empty
        /// for the names defined here.
        /// </summary>
        public static IEnumerable<string> GetCollectionRequisites() => requisiteNames.CollectionRequisites;

        /// <summary>
        /// Union removes duplicates: a name marked for both kinds of group appears only once.
        /// </summary>
        public static IEnumerable<string> GetGroupRequisites() => requisiteNames.UserGroupRequisites.Union(requisiteNames.OrganizationGroupRequisites);

        public static IEnumerable<string> GetUserGroupRequisites() => requisiteNames.UserGroupRequisites;

        public static IEnumerable<string> GetOrganizationGroupRequisites() => requisiteNames.OrganizationGroupRequisites;
    }
}
