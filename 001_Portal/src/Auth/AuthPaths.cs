/*
 * Relative request paths for the auth endpoints, each built by joining one shared prefix with a
 * route segment and grouped into regions by purpose. All members except DeleteAllSessionsByUser
 * are compile-time constants. DeleteAllSessionsByUser builds its path at run time from a user id.
 * No path begins with a slash.
 */
using System;

namespace Portal.Auth
{
    internal static class AuthPaths
    {
        /// <summary>
        /// Every path below is concatenated from this value at compile time, so editing it moves
        /// every route at once, and it must stay const for the other members to remain const.
        /// </summary>
        private const string Prefix = "v5.19";

        #region регистрация учетки

        /// <summary>
        /// The registration routes use two naming styles: some follow the "user-register" form and
        /// some follow the "register-by-phone" form, so a new route here cannot be inferred from
        /// its neighbours.
        /// </summary>
        public const string UserRegister = Prefix + "/user-register";

        public const string UserRegisterApprove = Prefix + "/user-register-approve";

        public const string UserRegisterByPhone = Prefix + "/register-by-phone";

        public const string ApproveRegisterByPhone = Prefix + "/register-by-phone-approve";

        public const string UserRegisterTrusted = Prefix + "/user-register-trusted";

        #endregion

        #region работа с паролем

        public const string GetPassStrength = Prefix + "/get-pass-strength";

        #endregion

        #region основная аутентификация

        public const string AuthByPass = Prefix + "/authenticate-by-pass";

        public const string AuthByCert = Prefix + "/authenticate-by-cert";

        public const string RegisterByCert = Prefix + "/register-by-cert";

        public const string AuthByUntrustedCert = Prefix + "/authenticate-by-untrusted-cert";

        public const string ApproveCert = Prefix + "/approve-cert";

        public const string AuthBySms = Prefix + "/authenticate-by-sms";

        public const string AuthByCall = Prefix + "/authenticate-by-call";

        public const string ApproveSms = Prefix + "/approve-sms";

        public const string ApproveCall = Prefix + "/approve-call";

        /// <summary>
        /// The unconfirmed-phone and unconfirmed-email routes use the shorter "auth-by" form
        /// instead of "authenticate-by", and each is paired with an approve route.
        /// </summary>
        public const string AuthByUnconfirmedPhone = Prefix + "/auth-by-unconfirmed-phone";

        public const string ApproveUnconfirmedPhone = Prefix + "/approve-unconfirmed-phone";

        public const string AuthByUnconfirmedEmail = Prefix + "/auth-by-unconfirmed-email";

        public const string ApproveUnconfirmedEmail = Prefix + "/approve-unconfirmed-email";

        public const string AuthByIp = Prefix + "/authenticate-by-ipaddr";

        public const string AuthByEmail = Prefix + "/authenticate-by-email";

        public const string ApproveEmail = Prefix + "/approve-email";

        #endregion

        #region 2

        public const string SetPassword = Prefix + "/set-password";

        public const string DeletePassword = Prefix + "/delete-password";

        public const string AuthByTruster = Prefix + "/authenticate-by-truster";

        public const string ApproveTruster = Prefix + "/approve-truster";

        #endregion

        #region jwt

        public const string AuthByTrustedJwt = Prefix + "/authenticate-by-trusted-jwt";

        #endregion

        #region работа с сессиями

        /// <summary>
        /// Most session routes sit under the "/sessions" segment, alongside RegisterExternalId,
        /// which does not.
        /// </summary>
        public const string RefreshSession = Prefix + "/sessions/refresh";

        public const string RegisterExternalId = Prefix + "/register-external-service-id";

        public const string GetSessionsCount = Prefix + "/sessions/siblings-count";

        /// <summary>
        /// GetSessionState and DeleteSession hold the identical string, so anything that tells
        /// these two requests apart has to come from elsewhere in the request, not from this value.
        /// </summary>
        public const string GetSessionState = Prefix + "/sessions";

        public const string DeleteSession = Prefix + "/sessions";

        public const string BatchDeleteSessions = Prefix + "/sessions/delete-batch";

        public const string DeleteAllSessions = Prefix + "/sessions/delete-siblings";

        /// <summary>
        /// Guid interpolates with its default hyphenated lowercase format, so a Guid parsed from
        /// 6f9619ff-8b86-d011-b42d-00c04fc964ff yields
        /// v5.19/sessions/delete-by-user/6f9619ff-8b86-d011-b42d-00c04fc964ff.
        /// </summary>
        public static string DeleteAllSessionsByUser(Guid userId) => $"{Prefix}/sessions/delete-by-user/{userId}";

        public const string SessionWithRequisites = Prefix + "/sessions/requisites";

        #endregion

        #region делегированная аутентификация

        public const string AuthDelegate = Prefix + "/authenticate-delegate";

        #endregion

        #region работа с телефоном

        public const string PhoneCheck = Prefix + "/phone/check";

        public const string PhoneApprove = Prefix + "/phone/approve";

        #endregion

        #region способ регистрации с делегированием

        public const string RegisterDelegate = Prefix + "/register-delegated";

        #endregion

        #region авторизация по одноразовым паролям

        public const string AuthByTotp = Prefix + "/auth-by-totp";
        
        /// <summary>
        /// PushMessages is nested under "/totp/", while AuthByTotp uses the flat "auth-by-totp"
        /// segment.
        /// </summary>
        public const string PushMessages = Prefix + "/totp/push-messages";

        #endregion

        #region auth code

        public const string AuthCodes = Prefix + "/auth-codes";
        
        /// <summary>
        /// AuthCodeResolve extends the AuthCodes path with a "/resolve" segment.
        /// </summary>
        public const string AuthCodeResolve = Prefix + "/auth-codes/resolve";
        
        #endregion
        
    }
}
