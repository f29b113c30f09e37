/*
 * Joins the message of an exception with the messages of all its inner exceptions, recursively,
 * outermost first, with no separator between them.
 */
using System;

namespace TelnoVik.Formats
{
    internal static class ExceptionExtensions
    {
        public static string GetFormatExceptionMessage(this Exception exception)
        {
            if (exception.InnerException != null)
                return exception.Message + GetFormatExceptionMessage(exception.InnerException);
            return exception.Message;
        }
    }
}
