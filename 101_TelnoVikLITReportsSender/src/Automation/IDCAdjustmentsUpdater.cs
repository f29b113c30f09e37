using System.Threading;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Automation.Settings;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    /// <summary>
    /// A single update pass; the token lets shutdown interrupt it.
    /// </summary>
    public interface IDCAdjustmentsUpdater
    {
        /// <summary>
        /// "Try" suggests failures here should not reach the caller.
        /// </summary>
        void TryUpdate(CancellationToken cancellationToken);
    }

    /// <summary>
	///     Автоматизация, которая периодически ходит в КЭА и проверяет, не изменились ли документы, лежащие в базе ReportsSender
	/// </summary>
	public interface IDCAdjustmentsUpdateAutomation
	{
        /// <summary>
        /// Запустить автоматизацию
        /// </summary>
        /// <param name="settings">Настройки для автоматизации</param>
        void Start([NotNull] DCAdjustmentsUpdateAutomationSettings settings);

        /// <summary>
	    /// Остановить автоматизацию
	    /// </summary>
		void Stop();
	}
}
