/*
 * Adds a distinct type on top of ExternApiException, so these failures can be caught separately.
 * Both constructors pass their arguments straight to the base.
 */
using System;
using KE.API.ExternApiService;

namespace KE.API.ExternDocflowServiceV2
{
    public class UrnException : ExternApiException
    {
        public UrnException(string message)
            : base(message)
        {
        }

        public UrnException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
