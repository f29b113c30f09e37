/*
 * Plain message-only exception that derives directly from Exception, not from TalkExceptionBase.
 */
using System;

namespace TelnoVik.Talk.Common.Exceptions
{
    public class ConfigurationException : Exception
    {
        public ConfigurationException(string message)
            : base(message)
        {
        }
    }
}
