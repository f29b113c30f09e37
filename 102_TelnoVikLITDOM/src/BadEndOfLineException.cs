/*
 * Keeps the offending line text in ReadLine; no message is passed to the base.
 */
using System;

namespace TelnoVik.LIT.DOM
{
    public class BadEndOfLineException : ApplicationException
    {
        public BadEndOfLineException(string readLine)
        {
            ReadLine = readLine;
        }

        public string ReadLine { get; }
    }
}
