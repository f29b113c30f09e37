using System;
using System.Threading;

using TelnoVik.LIT.KELite.Tools.Schedulers;

using log4net;

namespace TelnoVik.LIT.ReportsSender.Automation.Tools
{
    /// <summary>
    /// Builds and starts a scheduler for the workstation; the returned scheduler is already
    /// running, so callers must not start it again.
    /// </summary>
    public interface ISchedulerFactory
    {
        /// <summary>
        /// Создает и стартует IScheduler для АРМЗ
        /// </summary>
        /// <param name="schedulerName">Имя Scheduler</param>
        /// <param name="launchDelayInMinutes">Время задержки первого запуска в минутах</param>
        /// <param name="attemptTimeoutInMinutes">Время задержки последующего запуска в минутах</param>
        /// <param name="action">Что будет делать Scheduler</param>
        /// <param name="log">log</param>
        [NotNull]
        IScheduler StartNew([NotNull] string schedulerName, short launchDelayInMinutes, short attemptTimeoutInMinutes, [NotNull] Action<CancellationToken> action, [NotNull] ILog log);
    }
}
