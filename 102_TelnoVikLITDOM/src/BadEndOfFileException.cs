/*
 * Internal exception type that only passes its message to Exception.
 */
using System;

namespace TelnoVik.LIT.DOM
{
    internal class BadEndOfFileException : Exception
    {
        public BadEndOfFileException(string message) : base(message) {}
    }
}
