using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    /// <summary>Фабрика компараторов.</summary>
    public interface IListItemComparerFactory<T>
    {
        /// <summary>Фабричный метод. Создает компаратор.</summary>
        IListItemComparer<T> CreateDefault();

        /// <summary>Фабричный метод. Создает компаратор.</summary>
        IListItemComparer<T> Create([NotNull] IComparer<T> innerComparer, bool ascending);

        /// <summary>Добавляет к каждой сортируемой колонке компаратор полей <paramref name="getValue"/>.</summary>
        void AddAdditionalComparer(Func<T, IComparable> getValue);
    }
}
