/*
 * Exception for title resolution failures, built from a message and an optional inner exception
 * that defaults to null.
 */
using System;

namespace Kontur.FormsClassification.Core.Exceptions
{
    public class TitleResolveException : Exception
    {
        public TitleResolveException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
