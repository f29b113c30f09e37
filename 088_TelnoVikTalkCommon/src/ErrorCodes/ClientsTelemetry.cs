/*
 * Telemetry error code; ErrorCodes.Common also exposes this same InvalidPageToken value.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class ClientsTelemetry
    {
        public static readonly ErrorCode InvalidPageToken = ErrorCode.ClientsTelemetry.InvalidPageToken;
    }
}
