/*
 * Parameterless ApplicationException subtype that carries no message or extra data of its own.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public class AllAccountsAlreadyAddedException : ApplicationException
    {
        public AllAccountsAlreadyAddedException()
        {
        }
    }
}
