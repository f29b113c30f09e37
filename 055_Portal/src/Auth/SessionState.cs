/*
 * Describes a session's state and its named requisites. SessionState is a plain property bag, and
 * SessionStateWithRequisites adds a requisites object built on RequisitesBase. Two static classes
 * expose string constants selected by attribute. SessionStateAuxiliaryRequisites passes its type
 * to RequisiteNames and returns the user-tagged names. SessionTypeBaseRequisiteValues scans its
 * own fields by reflection once, when the type is initialized, and caches the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Portal.Common;
using Portal.Requisites;

namespace Portal.Auth
{
    public class SessionState
    {
        public string SessionId { get; set; }
        public Guid UserId { get; set; }
        public AuthModes AuthModes { get; set; }
        public PasswordStrengthLevel PasswordStrengthLevel { get; set; }
        public string CertThumbprint { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Login { get; set; }
        public string IpAddress { get; set; }
        public long CreationDate { get; set; }
        public string ExtendInfo { get; set; }
        public IdentityType IdentityType { get; set; }
        public int FactorTypesProvided { get; set; }
        public string AuthProvider { get; set; }
        public Guid PublicSessionId { get; set; }

        /// <summary>
        /// Идентификатор рабочего места пользователя
        /// </summary>
        public Guid? WorkplaceId { get; set; }
    }

    public class SessionStateRequisites : RequisitesBase
    {
        public SessionStateRequisites()
        {
        }

        public SessionStateRequisites(IDictionary<string, string> dictionary)
            : base(dictionary)
        {
        }
    }

    public class SessionStateWithRequisites : SessionState
    {
        public SessionStateRequisites Requisites { get; set; }
    }

    public static class SessionStateAuxiliaryRequisites
    {
        public const string CommonPrefix = "auxiliary/";

        private static readonly RequisiteNames RequisiteNames = RequisiteNames.GetFromConstsOf(typeof (SessionStateAuxiliaryRequisites));

        /// <summary>
        /// Every constant here begins with CommonPrefix; for example, this one is
        /// "auxiliary/base-edited-by".
        /// </summary>
        [User]
        public const string BaseRequisitesEditedBy = CommonPrefix + "base-edited-by";

        [User]
        public const string BaseRequisitesEditedAt = CommonPrefix + "base-last-edited-at";

        public static IEnumerable<string> GetUserRequisites()
        {
            return RequisiteNames.UserRequisites;
        }

        /// <summary>
        /// Returns just the result of GetUserRequisites; no other group is added.
        /// </summary>
        public static IEnumerable<string> GetAllRequisites()
        {
            return GetUserRequisites();
        }
    }

    public static class SessionTypeBaseRequisiteValues
    {
        [SessionType]
        public const string Access = "access";

        /// <summary>
        /// Keeps a field only if it is tagged SessionType, has type string and is a public static
        /// const, then reads its literal value. For Access this yields "access".
        /// </summary>
        private static IEnumerable<string> InternalGetAllValues()
        {
            return
                typeof(SessionTypeBaseRequisiteValues)
                    .GetFields()
                    .Where(f => f.GetCustomAttribute(typeof (SessionTypeAttribute)) != null)
                    .Where(f => f.FieldType == typeof (string))
                    .Where(f => f.IsPublic && f.IsStatic && f.IsLiteral)
                    .Select(f => (string) f.GetRawConstantValue());
        }

        /// <summary>
        /// A static initializer runs once at type initialization, so the reflection scan happens a
        /// single time. GetAllValues then returns this cached array.
        /// </summary>
        private static readonly string[] Values = InternalGetAllValues().ToArray();

        public static IEnumerable<string> GetAllValues()
        {
            return Values;
        }
    }
}
