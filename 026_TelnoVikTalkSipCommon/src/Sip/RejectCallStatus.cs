/*
 * Fixed catalogue of call rejection outcomes, each pairing a SipRejectStatusCode with a readable
 * message. The private init accessors mean only this class can set those values, so callers pick
 * one of the static instances.
 */
namespace TelnoVik.Talk.Sip.Common.Sip;

public class RejectCallStatus
{
    /// <summary>
    /// The instances are shared, and the class defines no equality beyond reference identity.
    /// </summary>
    public static readonly RejectCallStatus NumberNotFound = new RejectCallStatus
        { StatusCode = SipRejectStatusCode.NumberNotFound, Message = "User number not found" };

    public static readonly RejectCallStatus BadRequest = new RejectCallStatus
        { StatusCode = SipRejectStatusCode.BadRequest, Message = "The call could not be established" };

    public static readonly RejectCallStatus InternalServerError = new RejectCallStatus
        { StatusCode = SipRejectStatusCode.InternalServerError, Message = "Internal server error" };

    public static readonly RejectCallStatus ServerTimeout = new RejectCallStatus
        { StatusCode = SipRejectStatusCode.ServerTimeout, Message = "Connection timeout" };

    public static readonly RejectCallStatus RejectByUser = new RejectCallStatus
        { StatusCode = SipRejectStatusCode.RejectedByUser, Message = "Rejected By User" };

    public string? Message { get; private init; }
    public SipRejectStatusCode StatusCode { get; private init; }
}
