using System.Collections.Generic;
using Portal.Requisites;

namespace Portal.Auth
{
    /// <summary>
    /// Минимальный набор реквизитов
    /// </summary>
    public static class SessionStateBaseRequisites
    {
        /// <summary>
        /// Префикс реквизитов
        /// </summary>
        public const string CommonPrefix = "base/";

        /// <summary>
        /// Collected from the [Session] consts of this class. A new name without the attribute
        /// stays unlisted.
        /// </summary>
        private static readonly RequisiteNames RequisiteNames = RequisiteNames.GetFromConstsOf(typeof (SessionStateBaseRequisites));

        /// <summary>
        /// Идентификатор организации в государственном реестре
        /// </summary>
        [Session]
        public const string Inn = CommonPrefix + "inn";

        /// <summary>
        /// Код причины постановки на учёт
        /// </summary>
        [Session]
        public const string Kpp = CommonPrefix + "kpp";

        /// <summary>
        /// Every name carries the "base/" prefix, so these keys never clash with the "auxiliary/"
        /// ones.
        /// </summary>
        [Session]
        public const string BillingAccountId = CommonPrefix + "billingaccount";

        /// <summary>
        /// id конфиг группы проверок для подписок созданных через эту сессию
        /// </summary>
        [Session]
        public const string ConfirmationGroup = CommonPrefix + "checker/conf-group-id";

        /// <summary>
        /// Указывает на каким порталом была создана сессия.
        /// </summary>
        [Session]
        public const string SessionType = CommonPrefix + "session-type";

        public static IEnumerable<string> GetSessionRequisites()
        {
            return RequisiteNames.SessionRequisites;
        }

        /// <summary>
        /// Only session requisites exist here, so "all" equals the session set.
        /// </summary>
        public static IEnumerable<string> GetAllRequisites()
        {
            return GetSessionRequisites();
        }
    }
}
