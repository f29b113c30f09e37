/*
 * Immutable outcome of a connection check: a status, a short message and optional details. The
 * shorter constructors fill the missing text with empty strings. Message and Details are never
 * null, because the full constructor rejects null and the setters are private.
 */
using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Tools.InformationAttributes;

namespace TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings.Check
{
    [Immutable]
    public class ConnectionResult
    {
        public ConnectionResult(ConnectionStatus status)
            : this(status, string.Empty, string.Empty)
        {
        }

        public ConnectionResult(ConnectionStatus status, [NotNull] string message)
            : this(status, message, string.Empty)
        {
        }

        public ConnectionResult(ConnectionStatus status, [NotNull] string message, [NotNull] string details)
        {
            if (message == null) throw new System.ArgumentNullException("message");
            if (details == null) throw new System.ArgumentNullException("details");
            Status = status;
            Message = message;
            Details = details;
        }

        public ConnectionStatus Status { get; private set; }

        [NotNull]
        public string Message { get; private set; }

        [NotNull]
        public string Details { get; private set; }
    }
}
