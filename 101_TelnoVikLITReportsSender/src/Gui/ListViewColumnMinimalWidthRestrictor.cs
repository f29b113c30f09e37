using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary> Класс ListViewColumnMinimalWidthRestrictor запрещает уменьшение ширины столбца </summary>
    internal class ListViewColumnMinimalWidthRestrictor
    {
        /// <summary>
        /// Enforced both while dragging (cancel) and after a change (restore).
        /// </summary>
        private readonly int minimalWidth;

        /// <summary> Конструктор</summary>
        /// <param name="listView">Объект пользовательского интерфейса списка объектов</param>
        /// <param name="minimalWidth">Минимальная ширина столбца</param>
        public ListViewColumnMinimalWidthRestrictor(ListView listView, int minimalWidth = 10)
        {
            this.minimalWidth = minimalWidth;

            listView.ColumnWidthChanging += listView_ColumnWidthChanging;
            listView.ColumnWidthChanged += listView_ColumnWidthChanged;
        }

        //Отмена уменьшения ширины столбоцов ниже минимлаьной.
        private void listView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // Cancels only the step that would go below the minimum; widening is always allowed.
            e.Cancel = e.NewWidth < minimalWidth;
        }

        // Несмотря на отмену уменьшения ширины - ширина может оказаться меньше заданной. Это происходит при растягивании краем окна.
        //Исправляем это событием столбец увеличивается на разницу текущей и минимальной ширины. 
        private void listView_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // The width can still drop below the minimum without a ColumnWidthChanging event, so
            // it is raised back here.
            var column = ((ListView)sender).Columns[e.ColumnIndex];

            if(column.Width < minimalWidth)
                column.Width = minimalWidth;
        }
    }
}
