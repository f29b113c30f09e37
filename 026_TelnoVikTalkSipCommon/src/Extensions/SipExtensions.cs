/*
 * Helpers that read SIP header fields from SIPSorcery requests and responses for logging, routing
 * and telemetry.
 */
using SIPSorcery.SIP;
using TelnoVik.Talk.Sip.Common.Telemetry;

namespace TelnoVik.Talk.Sip.Common.Extensions
{
    public static class SipExtensions
    {
        /// <summary>
        /// Returns the text "empty" when the request, its header or its Call-ID is null, so log
        /// lines always have a value.
        /// </summary>
        public static string GetCallId(this SIPRequest request)
        {
            return request?.Header?.CallId ?? "empty";
        }

        public static string GetCallId(this SIPResponse response)
        {
            return response?.Header?.CallId ?? "empty";
        }

        /// <summary>
        /// The auth token and room name come from custom headers read through
        /// GetUnknownHeaderValue.
        /// </summary>
        public static string GetAuthToken(this SIPRequest sipRequest) => sipRequest.Header.GetUnknownHeaderValue("X-Auth-Token");
        public static string GetRoomName(this SIPRequest sipRequest) => sipRequest.Header.GetUnknownHeaderValue("Kontur-Talk-Room-Name");
        /// <summary>
        /// The SIP number is the unescaped user part of the Request-URI.
        /// </summary>
        public static string GetSipNumber(this SIPRequest sipRequest) => sipRequest.URI?.UnescapedUser;
        /// <summary>
        /// The contact is the display name in the From header, and the from-user is the user part
        /// of the From URI.
        /// </summary>
        public static string GetContact(this SIPRequest sipRequest) => sipRequest.Header?.From?.FromName;
        public static string GetFromUser(this SIPRequest sipRequest) => sipRequest.Header?.From?.FromURI?.User;

        internal static SipRequestTelemetryContext ToTelemetryContext(this SIPRequest sipRequest) => new SipRequestTelemetryContext(sipRequest);
    }
}
