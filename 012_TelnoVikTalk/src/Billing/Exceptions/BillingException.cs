/*
 * Base type for billing errors; each subclass chooses its own log level and message.
 */
using System;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Billing.Exceptions;

public abstract class BillingException : Exception
{
    public abstract void WriteToLog(ILogger logger);
}
