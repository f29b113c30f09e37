using System.Net.NetworkInformation;

namespace KELite.API
{
    public interface IInternetConnectionDetector
    {
        /// <summary>
        /// False when no network connection is up, so the services cannot be reached.
        /// </summary>
        bool IsNetworkAvailable { get; }
    }

    public class InternetConnectionDetector : IInternetConnectionDetector
    {
        public bool IsNetworkAvailable => NetworkInterface.GetIsNetworkAvailable();
    }
}
