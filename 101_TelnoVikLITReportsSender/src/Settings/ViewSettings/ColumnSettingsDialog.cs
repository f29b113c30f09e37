/*
 * A modal dialog lets the user pick which columns are visible, their order and the width of each.
 * It edits clones of the incoming ColumnSettings and returns them through Columns. The checked
 * list shows each clone wrapped with a caption from findColumnCaption. Selection, check, up/down,
 * width and OK handlers all write into whichever clone is selected, and Default reloads from
 * columnsDefault. The file also holds XML-serialised window layout classes and ViewSettings, which
 * keys column groups by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Settings.ViewSettings
{
    internal class ColumnSettingsDialog : Form
    {
        /// <summary>
        /// Both fields are assigned before Init, because Init calls Rebuild, which needs
        /// findColumnCaption and the controls built by InitializeComponent.
        /// </summary>
        public ColumnSettingsDialog(IEnumerable<ColumnSettings> columns, IEnumerable<ColumnSettings> columnsDefault, Func<string, string> findColumnCaption)
        {
            this.columnsDefault = columnsDefault;
            this.findColumnCaption = findColumnCaption;
            InitializeComponent();
            checkedListBox.MouseDown += CheckedListBoxOnMouseDown;
            Init(columns);
        }

        public ColumnSettings[] Columns
        {
            get { return columns.ToArray(); }
        }

        /// <summary>
        /// A press inside the checkbox strip (x up to 15 pixels) first selects the row under the
        /// cursor. checkedListBox_ItemCheck acts on the selected column, so without this it would
        /// change the row that was selected earlier.
        /// </summary>
        private void CheckedListBoxOnMouseDown(object sender, MouseEventArgs mouseEventArgs)
        {
            Point point = mouseEventArgs.Location;
            if (point.X > checkBoxWidth)
                return; //Отдали управление обработчику по умолчанию

            int positionInList = checkedListBox.IndexFromPoint(point);
            // IndexFromPoint gives -1 when the point is below the last item; nothing is selected
            // then.
            if (-1 == positionInList)
                return;
            checkedListBox.BeginUpdate();
            checkedListBox.SelectedIndices.Clear();
            checkedListBox.SelectedIndex = positionInList;
            checkedListBox.EndUpdate();
        }

        private void Init(IEnumerable<ColumnSettings> newColumns)
        {
            // The sort column is read from the list about to be replaced. On the first call
            // columns is null, so nothing carries over. On a Default reset, the first column whose
            // SortOrder is not None passes its order to the default column with the same Name. For
            // example, a current "Date" column sorted Descending makes the default "Date" column
            // Descending too.
            ColumnSettings sortColumn = FindSortColumn();

            columns = new List<ColumnSettings>();
            foreach (var column in newColumns)
            {
                // Edits act on clones, not on the objects passed in, so Cancel can discard them.
                var newColumn = (ColumnSettings) column.Clone();
                if (sortColumn != null && newColumn.Name == sortColumn.Name)
                    newColumn.SortOrder = sortColumn.SortOrder;
                columns.Add(newColumn);
            }
            Rebuild();
            SelectFirst();
        }

        private ColumnSettings FindSortColumn()
        {
            return columns == null ? null : columns.FirstOrDefault(t => t.SortOrder != SortOrder.None);
        }

        /// <summary>
        /// SetItemChecked raises ItemCheck, but after Items.Clear no item is selected, so that
        /// handler finds no column and writes nothing. Callers that reorder must restore the
        /// selection themselves.
        /// </summary>
        private void Rebuild()
        {
            checkedListBox.Items.Clear();
            foreach (var column in columns)
            {
                string columnCaption = findColumnCaption.Invoke(column.Name);
                int pos = checkedListBox.Items.Add(new ColumnWrapper(column, columnCaption));
                checkedListBox.SetItemChecked(pos, column.Visible);
            }
            checkedListBox.Focus();
        }

        private void SelectFirst()
        {
            if (checkedListBox.Items.Count > 0)
                checkedListBox.SelectedIndex = 0;
        }

        /// <summary>
        /// lastColumn keeps the newly selected column for numericUpDownWidth_Leave.
        /// </summary>
        private void checkedListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateNumericWidth();
            lastColumn = GetColumnSelected();
        }

        private void UpdateNumericWidth()
        {
            ColumnSettings col = GetColumnSelected();
            // The stored width must lie within the spin box range of 10 to 1500; the NumericUpDown
            // setter throws ArgumentOutOfRangeException otherwise.
            if (col != null)
                numericUpDownWidth.Value = col.Width;
        }

        private ColumnSettings GetColumnSelected()
        {
            // Gives null when nothing is selected.
            return checkedListBox.SelectedItems.Cast<ColumnWrapper>().Select(t => t.Column).FirstOrDefault();
        }

        private void numericUpDownWidth_ValueChanged(object sender, EventArgs e)
        {
            ColumnSettings col = GetColumnSelected();
            if (col == null)
                return;
            // Only values entered while the spin box has focus are stored. When UpdateNumericWidth
            // sets Value during a list selection, the list has focus and the column is left alone.
            if (numericUpDownWidth.Focused)
                col.Width = (int) numericUpDownWidth.Value;
        }

        /// <summary>
        /// Example: the selected column at index 2 is removed and reinserted at 1, the list is
        /// rebuilt, and index 1 is reselected, which refreshes the width box. At index 0 nothing
        /// happens.
        /// </summary>
        private void btUp_Click(object sender, EventArgs e)
        {
            ColumnSettings selectedColumn = GetColumnSelected();
            if (selectedColumn == null)
                return;
            int index = columns.IndexOf(selectedColumn);
            if (index > 0)
            {
                columns.Remove(selectedColumn);
                columns.Insert(index - 1, selectedColumn);
                Rebuild();
                checkedListBox.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// This mirrors btUp_Click; the last item does not move.
        /// </summary>
        private void btDown_Click(object sender, EventArgs e)
        {
            ColumnSettings selectedColumn = GetColumnSelected();
            if (selectedColumn == null)
                return;
            int index = columns.IndexOf(selectedColumn);
            if (index < columns.Count - 1)
            {
                columns.Remove(selectedColumn);
                columns.Insert(index + 1, selectedColumn);
                Rebuild();
                checkedListBox.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Order, visibility and width edits are dropped; only the sort order carries over, as in
        /// Init.
        /// </summary>
        private void buttonDefault_Click(object sender, EventArgs e)
        {
            Init(columnsDefault);
        }

        /// <summary>
        /// The new state goes to the selected column rather than to e.Index, which relies on the
        /// MouseDown handler having selected the clicked row.
        /// </summary>
        private void checkedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ColumnSettings col = GetColumnSelected();
            if (col != null)
                col.Visible = e.NewValue == CheckState.Checked;
        }

        /// <summary>
        /// Also wired to the form's own Leave. When focus has moved to the list, the shown width
        /// goes to lastColumn, the column most recently selected, rather than to whatever is
        /// selected now.
        /// </summary>
        private void numericUpDownWidth_Leave(object sender, EventArgs e)
        {
            if(checkedListBox.Focused && lastColumn != null)
                lastColumn.Width= (int)numericUpDownWidth.Value;
        }

        /// <summary>
        /// The selected column takes the shown width once more before the button's DialogResult.OK
        /// closes the dialog.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            ColumnSettings col = GetColumnSelected();
            if (col != null) col.Width = (int) numericUpDownWidth.Value;
        }

        #region Designer

        private Label label1;
        private Label label2;
        private Button btUp;
        private Button btDown;
        private GroupBox groupBox1;
        private Label label3;
        private Button btOK;
        private CheckedListBox checkedListBox;
        private NumericUpDown numericUpDownWidth;
        private Button buttonDefault;
        private Button btCancel;

        /// <summary>
        /// Sets the spin box range to 10–1500 with a start value of 10 and sets CheckOnClick to
        /// false. It wires the list, spin box and button handlers and the form's Leave, and makes
        /// btOK and btCancel the Accept and Cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            checkedListBox = new CheckedListBox();
            label2 = new Label();
            btUp = new Button();
            btDown = new Button();
            groupBox1 = new GroupBox();
            label3 = new Label();
            btCancel = new Button();
            btOK = new Button();
            numericUpDownWidth = new NumericUpDown();
            buttonDefault = new Button();
            ((ISupportInitialize) (numericUpDownWidth)).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new Point(8, 8);
            label1.Name = "label1";
            label1.Size = new Size(280, 16);
            label1.TabIndex = 0;
            label1.Text = "Выберите необходимые столбцы для отображения.";
            // 
            // checkedListBox
            // 
            checkedListBox.CheckOnClick = false;
            checkedListBox.Location = new Point(8, 56);
            checkedListBox.Name = "checkedListBox";
            checkedListBox.Size = new Size(224, 229);
            checkedListBox.TabIndex = 0;
            checkedListBox.ItemCheck += checkedListBox_ItemCheck;
            checkedListBox.SelectedIndexChanged += checkedListBox_SelectedIndexChanged;
            // 
            // label2
            // 
            label2.Location = new Point(8, 40);
            label2.Name = "label2";
            label2.Size = new Size(56, 16);
            label2.TabIndex = 2;
            label2.Text = "Столбцы:";
            // 
            // btUp
            // 
            btUp.FlatStyle = FlatStyle.System;
            btUp.Location = new Point(240, 56);
            btUp.Name = "btUp";
            btUp.Size = new Size(88, 23);
            btUp.TabIndex = 1;
            btUp.Text = "Вверх";
            btUp.Click += btUp_Click;
            // 
            // btDown
            // 
            btDown.FlatStyle = FlatStyle.System;
            btDown.Location = new Point(240, 80);
            btDown.Name = "btDown";
            btDown.Size = new Size(88, 23);
            btDown.TabIndex = 2;
            btDown.Text = "Вниз";
            btDown.Click += btDown_Click;
            // 
            // groupBox1
            // 
            groupBox1.Location = new Point(8, 332);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(320, 4);
            groupBox1.TabIndex = 7;
            groupBox1.TabStop = false;
            // 
            // label3
            // 
            label3.Location = new Point(8, 300);
            label3.Name = "label3";
            label3.Size = new Size(160, 12);
            label3.TabIndex = 8;
            label3.Text = "Ширина выбранного столбца";
            // 
            // btCancel
            // 
            btCancel.CausesValidation = false;
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.FlatStyle = FlatStyle.System;
            btCancel.Location = new Point(253, 344);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(75, 23);
            btCancel.TabIndex = 6;
            btCancel.Text = "Отмена";
            // 
            // btOK
            // 
            btOK.DialogResult = DialogResult.OK;
            btOK.FlatStyle = FlatStyle.System;
            btOK.Location = new Point(168, 344);
            btOK.Name = "btOK";
            btOK.Size = new Size(75, 23);
            btOK.TabIndex = 5;
            btOK.Text = "OK";
            btOK.Click += btOK_Click;
            // 
            // numericUpDownWidth
            // 
            numericUpDownWidth.Location = new Point(184, 296);
            numericUpDownWidth.Maximum = new decimal(new[]
                {1500, 0, 0, 0});
            numericUpDownWidth.Minimum = new decimal(new[]
                {10, 0, 0, 0});
            numericUpDownWidth.Name = "numericUpDownWidth";
            numericUpDownWidth.Size = new Size(48, 20);
            numericUpDownWidth.TabIndex = 4;
            numericUpDownWidth.Value = new decimal(new[]
                {10, 0, 0, 0});
            numericUpDownWidth.ValueChanged += numericUpDownWidth_ValueChanged;
            numericUpDownWidth.Leave += numericUpDownWidth_Leave;
            // 
            // buttonDefault
            // 
            buttonDefault.FlatStyle = FlatStyle.System;
            buttonDefault.Location = new Point(240, 264);
            buttonDefault.Name = "buttonDefault";
            buttonDefault.Size = new Size(88, 23);
            buttonDefault.TabIndex = 3;
            buttonDefault.Text = "По умолчанию";
            buttonDefault.Click += buttonDefault_Click;
            // 
            // ColumnSettingsDialog
            // 
            AcceptButton = btOK;
            AutoScaleBaseSize = new Size(5, 13);
            CancelButton = btCancel;
            ClientSize = new Size(338, 376);
            Controls.Add(buttonDefault);
            Controls.Add(numericUpDownWidth);
            Controls.Add(btOK);
            Controls.Add(btCancel);
            Controls.Add(label3);
            Controls.Add(groupBox1);
            Controls.Add(btDown);
            Controls.Add(btUp);
            Controls.Add(label2);
            Controls.Add(checkedListBox);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ColumnSettingsDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Настройка столбцов";
            Leave += numericUpDownWidth_Leave;
            ((ISupportInitialize) (numericUpDownWidth)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// ToString supplies the caption that the CheckedListBox displays for each column.
        /// </summary>
        private class ColumnWrapper
        {
            public ColumnWrapper(ColumnSettings column, string title)
            {
                Column = column;
                this.title = title;
            }

            public override string ToString()
            {
                return title;
            }

            public ColumnSettings Column { get; private set; }

            private readonly string title;
        }

        private readonly IEnumerable<ColumnSettings> columnsDefault;
        private readonly Func<string, string> findColumnCaption;
        private List<ColumnSettings> columns;
        /// <summary>
        /// Can be null until a selection has happened.
        /// </summary>
        private ColumnSettings lastColumn;
        private const int checkBoxWidth = 15;
    }

    /// <summary>
    /// Defaults to a 1024×768 window at (100, 100) in the Normal state.
    /// </summary>
    public class FormSettings
    {
        private Size size = new Size(1024, 768);
        private Point location = new Point(100, 100);
        private FormWindowState windowState = FormWindowState.Normal;

        public bool IsEmpty()
        {
            // A Size with either dimension 0, as deserialised XML can give, counts as empty;
            // ViewSettingsProvider.Correct then replaces it.
            return size.Width == 0 || size.Height == 0;
        }

        [XmlElement("WindowState")]
        public FormWindowState WindowState
        {
            get => windowState;
            set => windowState = value;
        }

        [XmlElement("Size")]
        public Size Size
        {
            get => size;
            set => size = value;
        }

        [XmlElement("Location")]
        public Point Location
        {
            get => location;
            set => location = value;
        }
    }

    public class MainFormSettings : FormSettings
    {
        private int splitterDistance = 301;
        private int dcViewPanelHeight = 200;
        private int documentTreeViewWidth = 200;

        /// <summary>
        /// Element names differ from property names, so renaming a property keeps saved files
        /// readable, while changing an element name does not.
        /// </summary>
        [XmlElement("dcFilterTreeView.Width")]
        public int SplitterDistance
        {
            get => splitterDistance;
            set => splitterDistance = value;
        }

        [XmlElement("dcViewPanelHeight.Height")]
        public int DcViewPanelHeight
        { 
            get => dcViewPanelHeight;
            set => dcViewPanelHeight = value; 
        }

        [XmlElement("documentTreeView.Width")]
        public int DocumentTreeViewWidth
        { 
            get => documentTreeViewWidth;
            set => documentTreeViewWidth = value;
        }

        [XmlElement("leftPanelControl.SelectedName")]
        public string LeftPanelSelectedName { get; set; }
    }

    [XmlRoot("setting")]
    public class ViewSettings
    {
        public static ViewSettings GetDefault([NotNull] MainForm form, [NotNull] IDCPresentationFactory presentationFactory)
        {
            return new ViewSettings
                {
                    ColumnGroups = Array.ConvertAll(presentationFactory.GetAll(), presentation => new ColumnsSettingsList(presentation)),
                    FormSettings = form.GetSettingsFromView()
                };
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown group, so check
        /// HasColumns first.
        /// </summary>
        public ColumnsSettingsList GetColumns(string groupName)
        {
            return columnGroups[groupName];
        }

        public bool HasColumns(string groupName)
        {
            return columnGroups.ContainsKey(groupName);
        }

        public void AddColumns(string groupName, ColumnsSettingsList columns)
        {
            // Dictionary.Add throws ArgumentException if the group name is already present.
            columnGroups.Add(groupName, columns);
        }

        [XmlArray("ColumnGroups")]
        [XmlArrayItem("Group")]
        public ColumnsSettingsList[] ColumnGroups
        {
            // A new array is built on every read, in dictionary enumeration order.
            get { return new List<ColumnsSettingsList>(columnGroups.Values).ToArray(); }
            set
            {
                // All groups are replaced; two groups sharing a Name make Add throw
                // ArgumentException.
                columnGroups.Clear();
                foreach (var group in value)
                    columnGroups.Add(group.Name, group);
            }
        }

        [XmlElement("MainForm")]
        public MainFormSettings FormSettings { get; set; }

        private readonly Dictionary<string, ColumnsSettingsList> columnGroups = new Dictionary<string, ColumnsSettingsList>();
    }
}
