// TelnoVik.LIT.KELite.Core.Service.WebTransport: how the program reaches the web services (the mode is kept in the core
// settings' proxy section).
namespace TelnoVik.LIT.KELite.Core.Service.WebTransport
{
    public enum ProxyMode
    {
        /// <summary>Straight to the server.</summary>
        NoProxy,
        /// <summary>The proxy the system is set up with.</summary>
        System,
        /// <summary>The proxy of the settings (address, port and, when set, its user).</summary>
        Manual
    }
}
