using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Automation.Settings;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    /// <summary>
    /// Автоматизация запросов документов из ПФР и ФСС. Периодически создает сообщения
    /// для получения из ПФР и ФСС необходимых документов.
    /// </summary>
    public interface IDocumentsRequestAutomation
    {
        /// <summary>
        /// Запускает автоматизацию
        /// </summary>
        /// <param name="settings">Настройки для автоматизации</param>
        void Start([NotNull] DocumentsRequestAutomationSettings settings);

        /// <summary> Останавливает автоматизацию </summary>
        void Stop();
    }
}
