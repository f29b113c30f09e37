using System.Collections.Generic;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    /// <summary>Информация о столбцах для компонента отображения списка.</summary>
    public interface IColumnsProvider<T>
    {
        /// <summary>Информация о доступных столбцах.</summary>
        Dictionary<string, IColumn<T>> Columns { get; }

        /// <summary>Столбцы, которые будут отображаться, если нет информации о пользовательских столбцах.</summary>
        IEnumerable<ColumnSettings> ColumnsDefault { get; }
    }
}
