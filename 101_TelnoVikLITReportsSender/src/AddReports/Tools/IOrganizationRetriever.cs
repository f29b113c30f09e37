using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools
{
    /// <summary>
    /// Интерфейс по получению организации
    /// Предоставляет обработку случаев, когда организация не определена в системе
    /// </summary>
    public interface IOrganizationRetriever
    {
        /// <summary>
        /// Пытается получить (создать) необходимую организацию
        /// </summary>
        /// <param name="innKpp">Данные организации</param>
        /// <returns>True - если организация получена или создана. False - если пользователь решил отказаться от создания организации</returns>
        bool RetrieveOrganization([NotNull]InnKpp innKpp);
    }
}
