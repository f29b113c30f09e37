/*
 * Same message, logging and properties as TalkApiException, because every argument passes through
 * unchanged, so handlers catching TalkApiException also catch it.
 */
using System.Net;

using TelnoVik.Talk.Client.Common.Entities;

namespace TelnoVik.Talk.Client.Common.Exceptions;

public class TalkApiThrottlingException : TalkApiException
{
    public TalkApiThrottlingException(string action, string requestRef, HttpStatusCode statusCode, string? statusMessage, TalkApiError? error)
        : base(action, requestRef, statusCode, statusMessage, error)
    {
    }
}
