/*
 * Reasons for rejecting a SIP call, kept as plain enum values rather than SIP codes.
 */
namespace TelnoVik.Talk.Sip.Common.Sip;

public enum SipRejectStatusCode
{
    BadRequest,
    NumberNotFound,
    InternalServerError,
    ServerTimeout,
    RejectedByUser,
}
