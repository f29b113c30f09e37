/*
 * Reports a misconfigured pipe client, such as an invalid app context or a late context change.
 */
using System;

namespace Kontur.Metrika.Api.Producer
{
    public class MetrikaPipeClientConfigurationException : Exception
    {
        public MetrikaPipeClientConfigurationException(string message)
            : base(message)
        {
        }
    }
}
