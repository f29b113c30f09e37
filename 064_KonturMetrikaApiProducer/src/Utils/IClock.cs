/*
 * Abstracts reading the current time and a tick count since system start.
 */
using System;

namespace Kontur.Metrika.Api.Producer.Utils
{
    internal interface IClock
    {
        DateTime Now();

        int TicksFromSystemStart();
    }
}
