/*
 * Exception type that carries only a message, passed straight to Exception.
 */
using System;

namespace TelnoVik.Talk.WebSockets
{
    public class WsHandleException : Exception
    {
        public WsHandleException(string message)
            : base(message)
        {
        }
    }
}
