/*
 * Exception type that carries only a message, passed straight to Exception.
 */
using System;

namespace TelnoVik.Talk.WebSockets
{
    public class InvalidMessageException : Exception
    {
        public InvalidMessageException(string message)
            : base(message)
        {
        }
    }
}
