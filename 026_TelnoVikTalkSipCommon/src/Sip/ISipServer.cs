/*
 * Server contract with an async Start that reports success, plus async disposal.
 */
using System;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Sip.Common.Sip;

public interface ISipServer : IAsyncDisposable
{
    Task<bool> Start();
}
