/*
 * Exception with a fixed Russian message saying tariffs are not initialized.
 */
using System;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Exceptions
{
    public class TariffsNotInitializedException : Exception
    {
        public TariffsNotInitializedException() : base("Тарифы не инициализированы")
        {
        }
    }
}
