/*
 * Disposes an object and ignores only ObjectDisposedException; any other exception, and a null
 * receiver, still throw.
 */
using System;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class DisposeExtensions
    {
        public static void SafeDispose(this IDisposable disposable)
        {
            try
            {
                disposable.Dispose();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
