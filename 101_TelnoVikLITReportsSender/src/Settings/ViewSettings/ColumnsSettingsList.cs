using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Settings.ViewSettings
{
    /// <summary>
    /// Класс, описывающий столбец. Он хранит информацию об имени столбца, его ширине и видимости.
    /// Использует методы загрузки и считывания с Xml-файла.
    /// </summary>
    [XmlRoot("Column")]
    public class ColumnSettings : ICloneable
    {
        /// <summary>
        /// Ширина столбца по умолчанию.
        /// </summary>
        public const int defaultWidth = 100;

        /// <summary>
        /// Минимальный размер стобца.
        /// </summary>
        public const int minimalWidth = 10;

        /// <summary>
        /// Parameterless constructor required by XmlSerializer; leaves width at minimalWidth and
        /// visible true.
        /// </summary>
        public ColumnSettings()
        {
        }

        /// <summary>
        /// Создает новый экземпляр класса ColumnSettings и задает значения свойств.
        /// </summary>
        /// <param name="name">Название столбца.</param>
        /// <param name="width">Ширина столбца.</param>
        /// <param name="visible">Видимость столбца.</param>
        private ColumnSettings(string name, int width, bool visible)
        {
            this.name = name;
            this.width = width;
            this.visible = visible;
        }

        /// <summary>
        /// Создает новый экземпляр класса ColumnSettings и задает значения свойств.
        /// </summary>
        /// <param name="name">Название столбца.</param>
        /// <param name="width">Ширина столбца.</param>
        /// <param name="visible">Видимость столбца.</param>
        private ColumnSettings(string name, int width, bool visible, SortOrder sortOrder) : this(name, width, visible)
        {
            this.sortOrder = sortOrder;
        }

        #region IClonable Members

        /// <summary>
        /// Делает полную копию объекта.
        /// </summary>
        /// <returns>Копия объекта.</returns>
        public object Clone()
        {
            // The copy keeps the sort order even though Equals and XML ignore it.
            return new ColumnSettings(name, width, visible, sortOrder);
        }

        #endregion

        /// <summary>
        /// Создает экземпляр ColumnSettings и задает ему параметры видимости true,
        /// заданной ширины и сортировки по возрастанию.
        /// </summary>
        /// <param name="name">Имя столбца.</param>
        /// <returns></returns>
        public static ColumnSettings CreateVisibleWithAscendingSortOrder(string name, int width)
        {
            return new ColumnSettings(name, width, true, SortOrder.Ascending);
        }

        public static ColumnSettings CreateVisible(string name, int width)
        {
            return new ColumnSettings(name, width, true);
        }

        /// <summary>
        /// Создает экземпляр ColumnSettings и задает ему параметры видимости false и 
        /// заданной ширины.
        /// </summary>
        /// <param name="name">Имя столбца.</param>
        /// <returns></returns>
        public static ColumnSettings CreateInvisible(string name, int width)
        {
            return new ColumnSettings(name, width, false);
        }

        // Переопределяем методы GetHashCode и Equals.

        public override int GetHashCode()
        {
            // Uses the same fields as Equals; a null name throws here.
            return name.GetHashCode() ^ width.GetHashCode() ^ visible.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            ColumnSettings settings = obj as ColumnSettings;
            if (settings == null)
            {
                return false;
            }

            // Sort order is left out, so columns differing only in sort order compare equal.
            return  settings.name == name
                    && settings.width == width
                    && settings.visible == visible;
        }

        #region XML serialization properties
        /// <summary>
        /// Свойство, которое получает и задает имя столбца.
        /// </summary>
        [XmlElement("Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Свойство, которое получает и задает ширину столбца.
        /// Размер столбца меньше 10 не устанавливается.
        /// </summary>
        [XmlElement("Width")]
        public int Width
        {
            get { return width; }
            set
            {
                // Values below 10 are ignored without an error; the old width stays. Setting 5
                // after 100 leaves 100.
                if (value >= minimalWidth)
                {
                    width = value;
                }
            }
        }

        /// <summary>
        /// Свойство, которое получает и задает видимость столбца.
        /// </summary>
        [XmlElement("Visible")]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// Not written to XML; after loading, the sort order is the enum default.
        /// </summary>
        [XmlIgnore]
        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }
        #endregion

        // Член, хранящий имя столбца.
        private string name;

        // Хранит порядок сортировки.
        private SortOrder sortOrder;

        // Член, хранящий ширину столбца.
        private int width = minimalWidth;

        // Член, хранящий видимость столбца.
        private bool visible = true;
    }

    /// <summary>
    /// Класс, хранящий массив, описывающий столбцы. Данные также хранятся в Хэш-таблице.
    /// </summary>
    public class ColumnsSettingsList : ICloneable
    {
        /// <summary>
        /// Empty name and no columns; also the XmlSerializer entry point.
        /// </summary>
        public ColumnsSettingsList()
            : this("", new ColumnSettings[0])
        {
        }

        /// <summary>
        /// Создает новый экземпляр класса ColumnsSettingsList и задает Имя объекта и массив столбцов.
        /// </summary>
        /// <param name="groupName">Имя</param>
        /// <param name="columns">Массив столбцов</param>
        public ColumnsSettingsList(string groupName, IEnumerable<ColumnSettings> columns)
        {
            Name = groupName;
            Init(columns);
        }

        internal ColumnsSettingsList(IDCPresentation presentation)
        {
            this.Name = presentation.Name;
            Init(presentation.DCListPresentation.ColumnsDefault);
        }

        #region ICloneable Members

        /// <summary>
        /// Делает полную копию объекта.
        /// </summary>
        /// <returns>Копия объекта.</returns>
        public object Clone()
        {
            // Reads Columns once for the length, then indexes the list directly; each column is
            // cloned.
            ColumnSettings[] columnSettingsArray = new ColumnSettings[this.Columns.Length];

            for (int i = 0; i < columnSettingsArray.Length; i++)
            {
                columnSettingsArray[i] = (ColumnSettings)columns[i].Clone();
            }

            return new ColumnsSettingsList(Name, columnSettingsArray);
        }

        #endregion

        /// <summary>
        /// Clears both the list and the map first so they match; returns this for chaining.
        /// </summary>
        public ColumnsSettingsList Init(IEnumerable<ColumnSettings> newColumns)
        {
            columns.Clear();
            columnsMaps.Clear();
            foreach(var column in newColumns)
                Add(column);
            return this;
        }

        public void Add(ColumnSettings column)
        {
            columns.Add(column);
            // A duplicate name adds a second list entry but the map keeps only the last one.
            columnsMaps[column.Name] = column;
        }

        /// <summary>
        /// Places a column between its old neighbours when they are still next to each other;
        /// otherwise appends it.
        /// </summary>
        public void InsertOrAdd([NotNull] ColumnSettings column, [CanBeNull] string previousColumnName, [CanBeNull] string nextColumnName)
        {
            if (columns.Count == 0)
            {
                Add(column);
                return;
            }

            // No left neighbour and the right one is first now, so the column goes to the front.
            if (previousColumnName == null && columns[0] != null && nextColumnName == columns[0].Name)
            {
                // Добавим попавший в первый столбец
                Insert(column, 0);
                return;
            }

            // No right neighbour and the left one is last now, so it goes to the end.
            if (nextColumnName == null && columns[columns.Count - 1] != null && previousColumnName == columns[columns.Count - 1].Name)
            {
                // Добавим попавший в последний столбец
                Add(column);
                return;
            }

            int i = columns.FindIndex(c => c.Name == previousColumnName);
            int j = columns.FindIndex(c => c.Name == nextColumnName);

            // If either neighbour is gone or is null, the column is appended.
            if (i == -1 || j == -1)
            {
                Add(column);
                return;
            }

            // Inserts only when the neighbours are still adjacent; e.g. with previous at 2 and
            // next at 3 it lands at 3.
            if (i == j - 1)
            {
                Insert(column, i+1);
                return;
            }

            Add(column);
        }

        /// <summary>
        /// Compares name and visibility by position only; width is ignored. A null argument throws.
        /// </summary>
        public bool EqualsByOrder(ColumnSettings[] otherColumns)
        {
            if (columns.Count != otherColumns.Length)
                return false;
            for (var i = 0; i < otherColumns.Length; ++i)
            {
                var otherColumn = otherColumns[i];
                var myColumn = columns[i];
                if (otherColumn.Name != myColumn.Name || otherColumn.Visible != myColumn.Visible)
                    return false;
            }
            return true;
        }

        #region XML serialization properties
        /// <summary>
        /// Имя объекта. Севается в XML.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// Список столбцов. Севается в XML.
        /// </summary>
        [UsedImplicitly]
        [XmlElement("Column")]
        public ColumnSettings[] Columns
        {
            // Returns a fresh array on each read, so editing it does not change the list.
            get { return columns.ToArray(); }
            // XmlSerializer sets the whole array, so Init rebuilds the list and the map together.
            set { Init(value); }
        }
        #endregion

        /// <summary>
        /// Индексатор, позволяющий обратиться к определенному столбцу по его имени.
        /// </summary>
        public ColumnSettings this[string columnName]
        {
            get
            {
                // An unknown name gives null instead of an exception; a null name throws.
                if (!columnsMaps.ContainsKey(columnName))
                    return null;
                return columnsMaps[columnName];
            }
        }

        private void Insert(ColumnSettings column, int index)
        {
            try
            {
                columns.Insert(index, column);
                columnsMaps[column.Name] = column;
            }
            catch
            {
                Add(column);
            }
        }

        /// <summary>
        /// Хеш-таблица столбцов.
        /// </summary>
        private readonly Dictionary<string, ColumnSettings> columnsMaps = new Dictionary<string, ColumnSettings>();

        /// <summary>
        /// Список столбцов.
        /// </summary>
        private readonly List<ColumnSettings> columns = new List<ColumnSettings>();
    }
}
