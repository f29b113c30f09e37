/*
 * Declares an ILog that also exposes the log it forwards to.
 */
namespace Kontur.Logging
{
    public interface IILogWrapper : ILog
    {
        ILog BaseLog { get; }
    }
}
