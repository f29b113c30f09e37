using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    /// <summary>
    ///     Сервис возвращает GUI-представление для объекта.
    ///     Представления зависят от типа объекта и ДО, в котором он находится.
    /// </summary>
    public interface IGUIRepresentationsFactory
    {
        /// <summary>
        /// получить GUI-представление для объекта.
        /// </summary>
        /// <param name="obj">Документ или ДО.</param>
        /// <param name="childObjs">Дочерние объекты</param>
        /// <returns>GUI-представление.</returns>
        [NotNull]
        IDocumentGuiRepresentation CreateRepresentation([CanBeNull] object obj, IList<DescribedNodeObject> childObjs = null);
    }
}
