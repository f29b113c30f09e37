/*
 * Two contracts: an updater that makes one cancellable update attempt, and an automation that is
 * started with its required settings object and later stopped.
 */
using System.Threading;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Automation.Settings;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    public interface IKewebMassSendingAdAdjustmentUpdater
    {
        void TryUpdate(CancellationToken cancellationToken);
    }

    public interface IKewebMassSendingAdAdjustmentUpdateAutomation
    {
        /// <summary>
        /// Запустить автоматизацию
        /// </summary>
        /// <param name="settings">Настройки для автоматизации</param>
        void Start([NotNull] KewebMassSendingAdAdjustmentSettings settings);

        /// <summary>
        /// Остановить автоматизацию
        /// </summary>
        void Stop();
    }
}
