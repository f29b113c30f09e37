/*
 * Holds a single settable host string.
 */
namespace KE.API.AbonentsService.ActualAbonentHost
{
    internal class ActualAbonentHost
    {
        public string Host { get; set; }
    }
}
