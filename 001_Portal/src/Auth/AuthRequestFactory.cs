/*
 * Builds Vostok cluster-client Request objects for the auth service's HTTP endpoints, one public
 * method per operation. Each method takes a request model or loose arguments and picks one of
 * three builder kinds from the shared RequestBuilderFactory: with a session id, with a given
 * session id, or without one. It then chains query parameters, headers and a body onto that
 * builder and finishes with Build. The only state is the builder factory created in the
 * constructor and a static JSON serializer shared by every instance. No method reads another's
 * result, so they can be called in any order.
 */
using System;
using Portal.Common;
using Portal.DataModel.Auth;
using Vostok.Clusterclient.Core.Model;
using ContentTypeNames = Portal.ClientEx.Common.ClusterClient.ContentTypeNames;

namespace Portal.Auth
{
    /// <summary>
    /// Keeps no per-call state, so one instance can produce any number of requests. Each method
    /// depends only on its arguments and on the builder factory set in the constructor.
    /// </summary>
    internal class AuthRequestFactory
    {
        /// <summary>
        /// Every route in this class is AuthPrefix followed by "v5.19/" and the operation path;
        /// UserRegisterRequest, for example, targets "auth/v5.19/user-register". Changing this
        /// constant moves all routes at once.
        /// </summary>
        private const string AuthPrefix = "auth/";
        /// <summary>
        /// Static and shared by all instances, but used only by the four unconfirmed phone and
        /// email requests. The other methods serialize through request.ToJson(),
        /// JsonSerializer.Instance or SetBody.
        /// </summary>
        static readonly ISerializer jsonSerializer = new JsonSerializer(false, false);
        /// <summary>
        /// Source of every builder this class creates; it is readonly and assigned only in the
        /// constructor.
        /// </summary>
        private readonly RequestBuilderFactory builderFactory;

        /// <summary>
        /// The authentication provider is not stored here. It is passed straight into the
        /// RequestBuilderFactory, which every request method then uses.
        /// </summary>
        public AuthRequestFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        #region Registration

        /// <summary>
        /// Uses the builder variant that takes a session id, reading it from request.Sid, and puts
        /// the caller's IP in X-Real-IP. The body is the model's own ToJson output, marked as JSON.
        /// </summary>
        public Request UserRegisterRequest(UserRegisterRequest request)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("POST", AuthPrefix + "v5.19/user-register", request.Sid)
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", request.IpAddress)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .SetBodyIfNotNullOrEmpty(request.ToJson())
                .Build();
        }

        /// <summary>
        /// The query key comes from the property name: nameof(request.UnconfirmedPhone) is
        /// "UnconfirmedPhone", lowered to "unconfirmedphone". Renaming the property therefore
        /// changes the parameter sent.
        /// </summary>
        public Request UserRegisterByPhoneRequest(UserRegisterByPhoneRequest request)
        {
            return builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/register-by-phone")
                .AppendToQuery(nameof(request.UnconfirmedPhone).ToLower(), request.UnconfirmedPhone)
                .SetBodyIfNotNullOrEmpty(request.ToJson())
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();
        }

        /// <summary>
        /// The same nameof lowering gives the query key "phone". The confirmation code itself is
        /// the body, and unlike most methods no JSON content type is appended.
        /// </summary>
        public Request UserRegisterByPhoneApproveRequest(ApprovePhoneRequest request)
        {
            return builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/register-by-phone-approve")
                .AppendToQuery(nameof(request.Phone).ToLower(), request.Phone)
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", request.IpAddress)
                .SetBodyIfNotNullOrEmpty(request.ConfirmationCode)
                .Build();
        }

        /// <summary>
        /// Email and key travel only in the query string, as "email" and "key" derived from the
        /// property names. A JSON content type header is appended although no body is set.
        /// </summary>
        public Request UserRegisterApproveRequest(ApproveEmailRequest request)
        {
            return builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/user-register-approve")
                .AppendToQuery(nameof(request.Email).ToLower(), request.Email)
                .AppendToQuery(nameof(request.Key).ToLower(), request.Key)
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", request.IpAddress)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();
        }

        /// <summary>
        /// sessionId defaults to null, and that null is handed to the session-id builder variant as
        /// is.
        /// </summary>
        public Request UserRegisterTrustedRequest(UserRegisterTrustedRequest request, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("POST", AuthPrefix + "v5.19/user-register-trusted", sessionId)
                .SetBodyIfNotNullOrEmpty(request.ToJson())
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();
        }

        #endregion Registration

        /// <summary>
        /// The password is the raw body; the request has no content type header and no session id.
        /// </summary>
        public Request GetPassStrengthRequest(string password) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/get-pass-strength")
                .SetBodyIfNotNullOrEmpty(password)
                .Build();

        /// <summary>
        /// Uses the given-session-id builder variant with request.SessionId. RememberSecondFactor
        /// goes to AppendToQuery as its own value rather than through ToString().ToLower() as in
        /// the certificate calls. The request context is attached last through
        /// SetNonEmptyContextParameters.
        /// </summary>
        public Request AuthByPassRequest(AuthByPassRequest request) =>
            builderFactory.CreateRequestBuilderWithGivenSessionId("POST", AuthPrefix + "v5.19/authenticate-by-pass", request.SessionId)
                .AppendToQuery(nameof(request.Login).ToLower(), request.Login)
                .SetHeaderIfNotNullOrEmpty("bypass-token", request.BypassToken)
                .SetBodyIfNotNullOrEmpty(request.Password)
                .SetHeaderIfNotNullOrEmpty("Partial-Factor-Token", request.PartialFactorToken)
                .AppendToQuery("remember-second-factor", request.RememberSecondFactor)
                .SetNonEmptyContextParameters(request.UserRequestContext)
                .Build();


        /// <summary>
        /// Метод аутентификации по валидному сертификату.
        /// </summary>
        public Request AuthByCertRequest(AuthByCertRequest request) =>
            builderFactory.CreateRequestBuilderWithGivenSessionId("POST", AuthPrefix + "v5.19/authenticate-by-cert", request.SessionId)
                .AppendToQuery("free", request.IsFree.ToString().ToLower())
                .AppendToQuery("ignore-untrusted-heuristic-error", request.IgnoreUntrustedHeuristicError.ToString().ToLower())
                .AppendToQuery("register-if-not-exist", request.RegisterIfNotExist.ToString().ToLower())
                .SetHeaderIfNotNullOrEmpty("Partial-Factor-Token", request.PartialFactorToken)
                .SetBodyIfNotNullOrEmpty(request.Cert)
                .Build();

        /// <summary>
        /// Only the certificate is sent, as the body, with no session id, headers or query
        /// parameters.
        /// </summary>
        public Request RegisterByCertRequest(RegisterByCertRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/register-by-cert")
                .SetBodyIfNotNullOrEmpty(request.Cert)
                .Build();

        /// <summary>
        /// RememberIp is turned into text with ToString().ToLower(), so true becomes "true" rather
        /// than .NET's "True". The decrypted key is the body.
        /// </summary>
        public Request ApproveCertRequest(ApproveCertRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/approve-cert")
                .AppendToQuery("thumbprint", request.Thumbprint)
                .AppendToQuery("rememberip", request.RememberIp.ToString().ToLower())
                .SetHeaderIfNotNullOrEmpty("bypass-token", request.BypassToken)
                .SetNonEmptyContextParameters(request.UserRequestContext)
                .SetBodyIfNotNullOrEmpty(request.DecryptedKey)
                .Build();

        /// <summary>
        /// The whole request model is serialized through JsonSerializer.Instance as the body,
        /// including the SessionId that also goes to the builder. IsFree is added to the query as
        /// "true" or "false".
        /// </summary>
        public Request AuthByUntrustedCertRequest(AuthByUntrustedCertRequest request) =>
            builderFactory.CreateRequestBuilderWithGivenSessionId("POST", AuthPrefix + "v5.19/authenticate-by-untrusted-cert", request.SessionId)
                .AppendToQuery("free", request.IsFree.ToString().ToLower())
                .SetBodyIfNotNullOrEmpty(JsonSerializer.Instance.Serialize(request))
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();

        /// <summary>
        /// Overload for AuthByPhoneRequest models. The overload taking
        /// AuthByUnconfirmedPhoneRequest uses a different route and no session id.
        /// </summary>
        public Request AuthByPhoneRequest(AuthByPhoneRequest request)
        {
            string route;
            // Only Sms and FlashCall map to a route. Any other value, such as an undefined integer
            // cast to the enum, throws ArgumentOutOfRangeException before a builder is created.
            switch (request.ConfirmationType)
            {
                case PhoneConfirmationType.Sms:
                    route = AuthPrefix + "v5.19/authenticate-by-sms";
                    break;

                case PhoneConfirmationType.FlashCall:
                    route = AuthPrefix + "v5.19/authenticate-by-call";
                    break;

                default:
                    throw GetPhoneConfirmationOutOfRangeException(nameof(request.ConfirmationType), request.ConfirmationType);
            }

            // When request.Phone is null, the unconfirmed phone is sent under the same "phone"
            // key, so a caller holding only an unconfirmed number still fills the parameter. The
            // SMS template is the body for both confirmation types.
            var builder = builderFactory.CreateRequestBuilderWithGivenSessionId("POST", route, request.SessionId)
                .AppendToQuery("userId", request.UserId)
                .AppendToQuery("phone", request.Phone ?? request.UnconfirmedPhone)
                .AppendToQuery("product-id", request.ProductId)
                .SetHeaderIfNotNullOrEmpty("Partial-Factor-Token", request.PartialFactorToken)
                .SetNonEmptyContextParameters(request.UserRequestContext)
                .SetBodyIfNotNullOrEmpty(request.SmsTemplate);

            // The flag is appended only when true; a false value leaves "skip-code-sending" out of
            // the query rather than sending false.
            if (request.SkipCodeSending)
                builder = builder.AppendToQuery("skip-code-sending", request.SkipCodeSending);

            return builder.Build();
        }

        /// <summary>
        /// Mirrors AuthByPhoneRequest: the same two confirmation types select approve-sms or
        /// approve-call, and any other value throws through the same helper.
        /// </summary>
        public Request ApprovePhoneRequest(ApprovePhoneRequest request)
        {
            string route;
            switch (request.ConfirmationType)
            {
                case PhoneConfirmationType.Sms:
                    route = AuthPrefix + "v5.19/approve-sms";
                    break;

                case PhoneConfirmationType.FlashCall:
                    route = AuthPrefix + "v5.19/approve-call";
                    break;

                default:
                    throw GetPhoneConfirmationOutOfRangeException(nameof(request.ConfirmationType), request.ConfirmationType);
            }

            // The confirmation code is the body. The rememberip, remember-second-factor and
            // secondFactorEnabled values go to AppendToQuery directly, not lowered strings.
            return builderFactory.CreateRequestBuilderWithGivenSessionId("POST", route, request.SessionId)
                .AppendToQuery("phone", request.Phone)
                .AppendToQuery("rememberip", request.RememberIp)
                .SetHeaderIfNotNullOrEmpty("bypass-token", request.BypassToken)
                .AppendToQuery("remember-second-factor", request.RememberSecondFactor)
                .AppendToQuery("secondFactorEnabled", request.SecondFactorEnabled)
                .SetBodyIfNotNullOrEmpty(request.ConfirmationCode)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .SetNonEmptyContextParameters(request.UserRequestContext)
                .Build();
        }

        /// <summary>
        /// Chosen by the AuthByUnconfirmedPhoneRequest parameter type. The whole model is
        /// serialized with the static jsonSerializer, and IpAddress is also set as X-Real-IP.
        /// </summary>
        public Request AuthByPhoneRequest(DataModel.Auth.AuthByUnconfirmedPhoneRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/auth-by-unconfirmed-phone")
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", request.IpAddress)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .SetBodyIfNotNullOrEmpty(jsonSerializer.Serialize(request))
                .Build();

        /// <summary>
        /// Same shape as the unconfirmed-phone authentication above but targets
        /// approve-unconfirmed-phone; selected over the other ApprovePhoneRequest by parameter
        /// type.
        /// </summary>
        public Request ApprovePhoneRequest(DataModel.Auth.ApproveUnconfirmedPhoneRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/approve-unconfirmed-phone")
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", request.IpAddress)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .SetBodyIfNotNullOrEmpty(jsonSerializer.Serialize(request))
                .Build();

        /// <summary>
        /// Unconfirmed-email counterpart of the phone approval, with the same header, content type
        /// and serializer.
        /// </summary>
        public Request ApproveEmailRequest(ApproveUnconfirmedEmailRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/approve-unconfirmed-email")
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", request.IpAddress)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .SetBodyIfNotNullOrEmpty(jsonSerializer.Serialize(request))
                .Build();

        /// <summary>
        /// Chosen by the AuthByUnconfirmedEmailRequest parameter type; the other AuthByEmailRequest
        /// overload sends a session id and many query fields instead of a JSON body.
        /// </summary>
        public Request AuthByEmailRequest(AuthByUnconfirmedEmailRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/auth-by-unconfirmed-email")
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", request.IpAddress)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .SetBodyIfNotNullOrEmpty(jsonSerializer.Serialize(request))
                .Build();

        /// <summary>
        /// Marked obsolete with the message "removed from API", so callers get a warning at build
        /// time. The refresh token goes in the query, and there is no body.
        /// </summary>
        [Obsolete("removed from API")]
        public Request AuthByIpRequest(string sessionId, string refreshToken, string ipAddress) =>
            builderFactory.CreateRequestBuilderWithGivenSessionId("POST", AuthPrefix + "v5.19/authenticate-by-ipaddr", sessionId)
                .AppendToQuery("refresh-token", refreshToken)
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", ipAddress)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();

        /// <summary>
        /// The query key "replay" carries request.Reply. SpamTemplateVariables are serialized with
        /// default settings into one JSON string placed in a single query parameter, and the
        /// back-URL info is the body.
        /// </summary>
        public Request AuthByEmailRequest(AuthByEmailRequest request)
        {
            var builder =
                builderFactory.CreateRequestBuilderWithSessionId("POST", AuthPrefix + "v5.19/authenticate-by-email", request.SessionId)
                .AppendToQuery("userid", request.UserId)
                .AppendToQuery("login", request.Login)
                .AppendToQuery("unconfirmedlogin", request.UnconfirmedLogin)
                .AppendToQuery("extendinfo", request.ExtendInfo)
                .AppendToQuery("from", request.From)
                .AppendToQuery("replay", request.Reply)
                .AppendToQuery("channelid", request.ChannelId)
                .AppendToQuery("templateid", request.SpamTemplateId)
                .AppendToQuery("subject", request.Subject)
                .AppendToQuery("spamtemplatevariables", JsonSerializer.SerializeWithDefaultSettings(request.SpamTemplateVariables))
                .SetHeaderIfNotNullOrEmpty("Partial-Factor-Token", request.PartialFactorToken)
                .SetNonEmptyContextParameters(request.UserRequestContext)
                .SetBodyIfNotNullOrEmpty(request.BackUrlInfo);

            // LinkTTL is sent as a tick count in 100-nanosecond units, so a one-hour TimeSpan
            // becomes ttl=36000000000. With no value the parameter is left out.
            if (request.LinkTTL.HasValue)
                builder.AppendToQuery("ttl", request.LinkTTL.Value.Ticks);

            return builder.Build();
        }

        /// <summary>
        /// Email and key go in the query under fixed lowercase names, and there is no body.
        /// </summary>
        public Request ApproveEmailRequest(ApproveEmailRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/approve-email")
                .AppendToQuery("email", request.Email)
                .AppendToQuery("key", request.Key)
                .SetHeaderIfNotNullOrEmpty("bypass-token", request.BypassToken)
                .AppendToQuery("secondFactorEnabled", request.SecondFactorEnabled)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .SetNonEmptyContextParameters(request.UserRequestContext)
                .Build();

        /// <summary>
        /// The first query parameter's name is not fixed: request.IdentityKey supplies it and
        /// IdentityValue its value. The signature is the body, and sessionId defaults to null as in
        /// UserRegisterTrustedRequest.
        /// </summary>
        public Request AuthByTrusterRequest(AuthByTrusterRequest request, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("POST", AuthPrefix + "v5.19/authenticate-by-truster", sessionId)
                .AppendToQuery(request.IdentityKey, request.IdentityValue)
                .AppendToQuery("serviceUserId", request.ServiceUserId)
                .AppendToQuery("timestamp", request.Timestamp)
                .SetBodyIfNotNullOrEmpty(request.Sign)
                .Build();
        }

        /// <summary>
        /// Id and key go in the query and the IP goes in X-Real-IP; there is no body.
        /// </summary>
        public Request ApproveTrusterRequest(ApproveTrusterRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/approve-truster")
                .AppendToQuery("id", request.Id)
                .AppendToQuery("key", request.Key)
                .SetHeaderIfNotNullOrEmpty("X-Real-IP", request.IpAddress)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();

        /// <summary>
        /// The idempotency key comes from the caller, not the model, so calls repeated with the
        /// same key carry the same header. The model is handed to SetBody as an object.
        /// </summary>
        public Request AuthByTrustedJwtRequest(AuthByTrustedJwtRequest authByTrustedJwtRequest, string idempotencyKey) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/authenticate-by-trusted-jwt")
                .AppendHeader("Idempotency-key", idempotencyKey)
                .SetBody(authByTrustedJwtRequest)
                .Build();

        /// <summary>
        /// The user id is written with Guid.ToString(), the hyphenated 36-character form, and the
        /// password model is the body.
        /// </summary>
        public Request SetPasswordRequest(Guid userId, string sessionId, DataModel.Auth.SetPasswordRequest requestBody) =>
            builderFactory.CreateRequestBuilderWithSessionId("POST", AuthPrefix + "v5.19/set-password", sessionId)
                .AppendToQuery("id", userId.ToString())
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .SetBody(requestBody)
                .Build();

        /// <summary>
        /// Same route shape and id formatting as SetPasswordRequest, but with no body.
        /// </summary>
        public Request DeletePasswordRequest(Guid userId, string sessionId) =>
            builderFactory.CreateRequestBuilderWithSessionId("POST", AuthPrefix + "v5.19/delete-password", sessionId)
                .AppendToQuery("id", userId.ToString())
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();

        /// <summary>
        /// Uses PUT and, unlike the other methods, leaves nameof results unchanged. The query keys
        /// are therefore "ServiceUserId", "Phone" and "UserId" with their capitals.
        /// </summary>
        public Request RegisterExternalServiceIdRequest(RegisterExternalServiceIdRequest registerRequest) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("PUT", AuthPrefix + "v5.19/register-external-service-id")
                .AppendToQuery(nameof(registerRequest.ServiceUserId), registerRequest.ServiceUserId)
                .AppendToQuery(nameof(registerRequest.Phone), registerRequest.Phone)
                .AppendToQuery(nameof(registerRequest.UserId), registerRequest.UserId)
                .Build();

        /// <summary>
        /// The whole delegated-auth model is the body; there is no session id, header or query.
        /// </summary>
        public Request AuthDelegatedRequest(DataModel.Auth.Requests.AuthDelegatedRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/authenticate-delegate")
                .SetBody(request)
                .Build();

        public Request RegisterDelegatedRequest(DataModel.Auth.Requests.DelegatedRegisterRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/register-delegated")
                .SetBody(request)
                .Build();

        /// <summary>
        /// Ttl is sent only when not null, under nameof(request.Ttl).ToUpper(), which is "TTL". The
        /// SMS template is wrapped in an anonymous object, so the body has a single SmsTemplate
        /// member instead of a bare string.
        /// </summary>
        public Request PhoneCheckRequest(DataModel.Auth.PhoneCheckRequest request)
        {
            var builder = builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/phone/check")
                .AppendToQuery("phone", request.Phone);

            if (request.Ttl != null)
                builder.AppendToQuery(nameof(request.Ttl).ToUpper(), request.Ttl);

            if (request.SmsTemplate != null)
                builder.SetBody(new { request.SmsTemplate });

            // A null Ip gives null through the ?. operator. The address text goes to
            // SetClientIpAddress rather than the X-Real-IP header used elsewhere.
            builder.SetClientIpAddress(request.Ip?.ToString()); // client-ip - специально для phone/check
            return builder.Build();
        }

        /// <summary>
        /// Phone and code both go in the query; there is no body, and the client IP is set the same
        /// way as for phone/check.
        /// </summary>
        public Request PhoneApproveRequest(DataModel.Auth.PhoneApproveRequest request)
        {
            var builder = builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/phone/approve")
                .AppendToQuery("phone", request.Phone)
                .AppendToQuery("code", request.Code);

            builder.SetClientIpAddress(request.Ip?.ToString()); // client-ip - специально для phone/approve
            return builder.Build();
        }

        /// <summary>
        /// The TOTP code is wrapped in an anonymous object, so the body has a single Code member.
        /// The user id and second-factor flag go in the query.
        /// </summary>
        public Request AuthByTotpRequest(AuthByTotpRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", $"{AuthPrefix}v5.19/auth-by-totp")
                .AppendToQuery("userid", request.UserId)
                .SetHeaderIfNotNullOrEmpty("Partial-Factor-Token", request.PartialFactorToken)
                .AppendToQuery("remember-second-factor", request.RememberSecondFactor)
                .SetNonEmptyContextParameters(request.UserRequestContext)
                .SetBody(new { request.Code })
                .Build();

        /// <summary>
        /// The only GET in this class. PushId is interpolated straight into the path, so
        /// "auth/v5.19/totp/push-messages/" plus the id is the whole route, with no query or body.
        /// </summary>
        public Request GetPushMessageRequest(GetPushMessageRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("GET", $"{AuthPrefix}v5.19/totp/push-messages/{request.PushId}")
                .Build();

        /// <summary>
        /// User id and external client id go in the query and the partial-factor token in a header;
        /// there is no body.
        /// </summary>
        public Request PostPushMessageRequest(PostPushMessageRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", $"{AuthPrefix}v5.19/totp/push-messages")
                .AppendToQuery("userid", request.UserId)
                .AppendToQuery("externalclientid", request.ExternalClientId)
                .SetHeaderIfNotNullOrEmpty("Partial-Factor-Token", request.PartialFactorToken)
                .Build();

        /// <summary>
        /// Uses PUT with the whole model as the body and no session id.
        /// </summary>
        public Request CreateAuthCodeRequest(CreateAuthCodeRequest request) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("PUT", AuthPrefix + "v5.19/auth-codes")
                .SetBody(request)
                .Build();

        /// <summary>
        /// Follows the same idempotency pattern as AuthByTrustedJwtRequest, with the caller's key
        /// in an Idempotency-key header.
        /// </summary>
        public Request ResolveAuthCodeRequest(ResolveAuthCodeRequest request, string idempotencyKey) =>
            builderFactory.CreateRequestBuilderWithoutSessionId("POST", AuthPrefix + "v5.19/auth-codes/resolve")
                .AppendHeader("Idempotency-key", idempotencyKey)
                .SetBody(request)
                .Build();

        /// <summary>
        /// Returns the exception instead of throwing it, so each default branch ends in a visible
        /// throw and the language's definite-assignment rules accept route as set after the switch.
        /// An undefined value 5 gives the message "Unexpected phone confirmation type: 5".
        /// </summary>
        private ArgumentOutOfRangeException GetPhoneConfirmationOutOfRangeException(string paramName, PhoneConfirmationType confirmationType)
        {
            return new ArgumentOutOfRangeException(paramName, $"Unexpected phone confirmation type: {confirmationType}");
        }
    }
}
