/*
 * The start and stop contract the hosted service calls on each registered monitor.
 */
namespace Backyard.Telemetry.System;

internal interface ISystemMonitor
{
    void Start();
    void Stop();
}
