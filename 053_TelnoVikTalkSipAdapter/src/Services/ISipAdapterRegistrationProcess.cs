/*
 * A registration process begun with Start and released through IDisposable.
 */
using System;
using System.Threading.Tasks;

namespace TelnoVik.Talk.SipAdapter.Services;

public interface ISipAdapterRegistrationProcess : IDisposable
{
    Task Start();
}
