/*
 * Outcome of IThrottlingProvider: a status, an optional rejection reason and an optional cleanup
 * action. Dispose runs the action when present, once per Dispose call, tying whatever it undoes to
 * the result's lifetime; Create simply wraps the constructor.
 */
using System;

namespace TelnoVik.Talk.Throttling
{
    public class ThrottlingResult : IDisposable
    {
        public ThrottlingResult(ThrottlingStatus status,
                                string? rejectionReason,
                                Action? cleanRequest)
        {
            Status = status;
            RejectionReason = rejectionReason;
            CleanRequest = cleanRequest;
        }

        public ThrottlingStatus Status { get; private set; }
        public string? RejectionReason { get; private set; }
        public Action? CleanRequest { get; private set; }

        public void Dispose()
        {
            if (CleanRequest != null)
                CleanRequest();
        }

        public static ThrottlingResult Create(ThrottlingStatus status,
                                              string? rejectionReason,
                                              Action? cleanRequest)
        {
            return new ThrottlingResult(status, rejectionReason, cleanRequest);
        }
    }
}
