/*
 * Fills a LogRecordBuilder from an API error or from an exception, and offers a one-call error log
 * that does both.
 */
using System.Collections;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Common.Log;

public static class LogRecordBuilderExtensions
{
    public static LogRecordBuilder AddLogRecordInfoFrom(this LogRecordBuilder builder, ITalkApiError? error)
    {
        if (error == null)
            return builder;
        // AddProperty drops null values, so only the error's populated fields appear.
        return builder.AddProperty("errorId", error.ErrorId)
                      .AddProperty("errorType", error.ErrorType)
                      .AddProperty("errorSubType", error.ErrorSubType)
                      .AddProperty("errorCode", error.ErrorCode)
                      .AddProperty("errorMessage", error.ErrorMessage)
                      .AddProperty("errorDetails", error.ErrorDetails);
    }

    public static LogRecordBuilder AddLogRecordInfoFrom(this LogRecordBuilder builder, Exception exception)
    {
        // Talk exceptions add their own fields and keep the message as a property. Other
        // exceptions append it to the template as {exceptionMessage}, joined by "; " when a
        // template already exists.
        if (exception is TalkExceptionBase talkException)
        {
            talkException.AddLogRecordInfoTo(builder);
            builder.AddProperty("exceptionMessage", exception.Message);
        }
        else
            builder.AddMessage("{exceptionMessage}", exception.Message);

        builder.AddProperty("exceptionType", exception.GetType().Name)
               .AddProperty("exceptionHash", exception.ToExceptionHash());

        // Each Exception.Data entry that has a value becomes a property, e.g. key userId gives
        // exceptionData.userId.
        foreach (var de in exception.Data.OfType<DictionaryEntry>().Where(de => de.Value != null))
            builder.AddProperty($"exceptionData.{de.Key}", de.Value);

        return builder;
    }

    public static void ErrorExceptionWithProperties(this ILogger logger, string message, Exception exception, params object[] messageParams)
    {
        LogRecordBuilder.Create(LogLevel.Error, exception, message, messageParams).AddLogRecordInfoFrom(exception).LogTo(logger);
    }
}
