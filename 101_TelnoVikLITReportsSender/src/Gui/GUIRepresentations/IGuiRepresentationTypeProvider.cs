using System;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    /// <summary>
    ///     Логика получения GUI представления для тупл. Используется для кэширования
    ///     и динамического создания GUI представлений.
    /// </summary>
    public interface IGuiRepresentationTypeProvider
    {
        /// <summary>
        ///     Найти GUI-представление, работающее в контексте заданного ДО и работающее с документами заданного типа
        /// </summary>
        /// <param name="documentType">Тип документа</param>
        /// <param name="dcType">Тип ДО</param>
        /// <returns>Тип GUI-представления. Может быть null, если подходящее представление не найдено.</returns>
        [CanBeNull]
        Type FindType([NotNull] Type documentType,[NotNull] Type dcType);
    }
}
