/*
 * Defines exceptions for domain applications; the not-found one has a default Russian message
 * saying the application was not found.
 */
using System;

namespace TelnoVik.Talk.UserDomains.Applications.Exceptions
{
    public class DomainApplicationNotFoundException : Exception
    {
        public DomainApplicationNotFoundException(string message = "Приложение пространства не найдено") : base(message)
        {
        }
    }

    public class DomainApplicationException : Exception
    {
        public DomainApplicationException(string message) : base(message)
        {
        }
    }
}
