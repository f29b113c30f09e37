using System;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    /// <summary>
    /// Its command result is the edited organization presentation.
    /// </summary>
    public interface IEditOrganizationForm : IWithCommandForm<ShowAccounts.IOrganizationPresentation>
    {
        /// <summary>
        /// Проинициализировать модель (обновить данные в контролах формы из переданной модели)
        /// </summary>
        void Init(IEditOrganizationModel model);

        /// <summary>
        ///     Идентификатор запущенной операции, если организация редактируется в процессе сдачи ДО
        /// </summary>
        Guid? EventId { get; set; }
    }
}
