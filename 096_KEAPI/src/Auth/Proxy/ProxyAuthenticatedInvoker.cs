/*
 * Runs a web call and repeats it while it fails with a detected proxy-authentication error. A
 * per-instance counter of consecutive proxy failures is reset by a success or by any other
 * exception.
 */
using System;

namespace KE.API.Auth.Proxy
{
    public class ProxyAuthenticatedInvoker
    {
        private readonly IProxyAuthenticationExceptionDetector authenticationDetector;
        private readonly Func<bool> doCancel;
        private int proxyAuthenticationRequiredCount;

        public ProxyAuthenticatedInvoker(IProxyAuthenticationExceptionDetector authenticationDetector, Func<bool> doCancel)
        {
            this.authenticationDetector = authenticationDetector ?? throw new ArgumentNullException(nameof(authenticationDetector));
            this.doCancel = doCancel ?? throw new ArgumentNullException(nameof(doCancel));
        }

        public T Invoke<T>(Func<T> webMethod)
        {
            if (webMethod == null)
                throw new ArgumentNullException(nameof(webMethod));
            try
            {
                var result = webMethod();
                proxyAuthenticationRequiredCount = 0;
                return result;
            }
            catch (Exception e)
            {
                if (authenticationDetector.IsDetected(e))
                {
                    proxyAuthenticationRequiredCount++;
                    // Trace from a zero counter: failures raise it to 1, 2 and 3, each followed by
                    // a retry, and the fourth failure makes it 4 and rethrows, so there are at
                    // most four attempts. doCancel is asked only while the count is 3 or less.
                    // Giving up leaves the counter raised, so the next proxy failure on this
                    // instance rethrows at once.
                    if (proxyAuthenticationRequiredCount <=3 && !doCancel())
                        return Invoke(webMethod);
                    throw;
                }
                proxyAuthenticationRequiredCount = 0;
                throw;
            }
        }
    }
}
