/*
 * A UserControl that splits input into one-character text boxes, one for each '#' in a cell mask,
 * with each '-' shown as a label between groups. SetCellMask rebuilds the outer TableLayoutPanel:
 * a run of '#' goes into one inner bordered panel with fixed-width columns, each '-' closes that
 * group and adds a label, and a final percent column takes the remaining width. Text reads the
 * text of every inner control in layout order, and writes by stripping '-' and giving one
 * character to each box. Key-up handling moves focus between boxes, and the other virtual handlers
 * are hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.TextBoxes
{
    public class CellTextBox : UserControl, ICellTextBox
    {
        public CellTextBox()
        {
            InitializeComponent();
            InitDefault();
        }

        /// <summary>
        /// A null, empty or invalid mask is ignored and the current layout stays. ColumnCount is
        /// reset to 0 and then increased by one for each column added.
        /// </summary>
        public void SetCellMask(string newCellMask)
        {
            if (!CheckCellMaskIsValid(newCellMask))
                return;
            InnerTextBoxList.Clear();
            layoutPanel.SuspendLayout();
            layoutPanel.ColumnCount = 0;
            layoutPanel.Controls.Clear();
            layoutPanel.ColumnStyles.Clear();
            // The padding is computed before the cells are built because each new box and label
            // takes it as its top margin.
            topPadding = GetTopTextPadding();
            for (var i = 0; i < newCellMask.Length; i++)
            {
                var charString = newCellMask[i].ToString();
                if (charString == DecimalCellMaskChar)
                    AddTextBoxCell();
                if (charString == DivideCellMaskChar)
                    AddSeparatorLabelCell();
            }
            AddEmptyCell();
            layoutPanel.ResumeLayout(true);
            cellMask = newCellMask;
        }

        /// <summary>
        /// This hides the base property so that changing it also recolors the inner group panels.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                foreach (var textBox in GetInnerLayoutControls())
                    textBox.BackColor = GetLayoutBackColor();
            }
        }

        public string CellMask
        {
            get { return cellMask; }
            set { SetCellMask(value); }
        }
        /// <summary>
        /// The width applies to box columns created after it is set; it is only set at
        /// construction.
        /// </summary>
        public int CellWidth { get; private set; }
        public override string Text
        {
            get { return GetTextBoxesText(); }
            set { SetTextBoxesText(value); }
        }

        protected virtual void TextBox_GotFocus(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Pasting into any box replaces the whole value, starting from the first box.
        /// </summary>
        protected virtual void TextBox_Pasted(object sender, ClipboardEventArgs clipboardEventArgs)
        {
            SetTextBoxesText(clipboardEventArgs.ClipboardText);
        }

        protected virtual void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        protected virtual void TextBox_MouseClick(object sender, MouseEventArgs e)
        {
        }
        protected virtual void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Tab selects the content of the box just reached. Back and Left move to the previous box,
        /// and Right moves to the next. Any other key moves on once the box holds a character,
        /// which gives auto-advance while typing, since each box allows one character. At either
        /// end, focus stays where it is.
        /// </summary>
        protected virtual void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;
            var index = InnerTextBoxList.IndexOf(tb);
            if (index < 0)
                return;
            switch (e.KeyCode)
            {
            case Keys.Tab:
                tb.SelectAll();
                return;
            case Keys.Back:
            case Keys.Left:
                if (index > 0)
                {
                    SelectTextBox(index - 1);
                    return;
                }
                break;
            case Keys.Right:
                if (index < InnerTextBoxList.Count - 1)
                {
                    SelectTextBox(index + 1);
                    return;
                }
                break;
            default:
                if (!String.IsNullOrEmpty(tb.Text) && index < InnerTextBoxList.Count - 1)
                    SelectTextBox(index + 1);
                break;
            }
        }

        private void InitDefault()
        {
            layoutPanel.RowCount = 1;
            layoutPanel.RowStyles.Clear();
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            CellWidth = DefaultCellWidth;
        }

        private Color GetLayoutBackColor()
        {
            return Enabled ? SystemColors.Window : SystemColors.Control;
        }
        /// <summary>
        /// The vertical-centering margin is recomputed for every box and label when the control
        /// height changes.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs eventArgs)
        {
            topPadding = GetTopTextPadding();
            foreach (var textBox in GetInnerTextControls())
                textBox.Margin = new Padding(0, topPadding, 0, 0);
        }
        private void SelectTextBox(int index)
        {
            var toSelect = InnerTextBoxList[index];
            toSelect.Focus();
            toSelect.SelectAll();
        }
        
        private int GetTopTextPadding()
        {
            // For example, a height of 20 and a text height of 13 give (20-13)/2-1 = 2. The result
            // is clamped at 0 for short controls.
            var textHeight = (int)CreateGraphics().MeasureString(@"1", Font).Height;
            return Math.Max((Height - textHeight)/2 - 1, 0);
        }
        private string GetTextBoxesText()
        {
            // Separator labels are included, so with mask "##-##" filled with 1234 this returns
            // "12-34".
            return GetInnerTextControls().Aggregate("", (current, textBox) => current + textBox.Text);
        }
        /// <summary>
        /// Given "12-34", the dash is removed and "1234" fills four boxes. Extra characters are
        /// dropped, and boxes beyond the input stay empty. TextChanged is raised once, after all
        /// boxes are set.
        /// </summary>
        private void SetTextBoxesText(string newText)
        {
            var cleanedText = newText.Replace(DivideCellMaskChar, "");
            foreach (var textBox in InnerTextBoxList)
                textBox.Text = String.Empty;
            for (var i = 0; i < cleanedText.Length; i++)
            {
                if (i >= InnerTextBoxList.Count)
                    break;
                InnerTextBoxList[i].Text = cleanedText[i].ToString();
            }
            OnTextChanged(EventArgs.Empty);
        }
        /// <summary>
        /// The layout is flattened one level: the boxes inside each group panel are listed, and
        /// labels are listed directly.
        /// </summary>
        private List<Control> GetInnerTextControls()
        {
            var textBoxes = new List<Control>();
            foreach (Control control in layoutPanel.Controls)
            {
                var panel = control as TableLayoutPanel;
                if (panel != null)
                    textBoxes.AddRange(panel.Controls.Cast<Control>());
                else
                    textBoxes.Add(control);
            }
            return textBoxes;
        }
        private List<Control> GetInnerLayoutControls()
        {
            return layoutPanel.Controls.OfType<TableLayoutPanel>().Cast<Control>().ToList();
        }
        private bool CheckCellMaskIsValid(string mask)
        {
            if (String.IsNullOrEmpty(mask))
                return false;
            for (var i = 0; i < mask.Length; i++)
            {
                var charString = mask[i].ToString();
                if (charString != DecimalCellMaskChar && charString != DivideCellMaskChar)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A new group panel is opened only when no group is open, that is, at the start or right
        /// after a separator.
        /// </summary>
        private void AddTextBoxCell()
        {
            if (textLayoutPanel == null)
            {
                textLayoutPanel = CreateTextLayoutPanel();
                layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                layoutPanel.Controls.Add(textLayoutPanel, layoutPanel.ColumnCount++, 0);
            }
            textLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, CellWidth));
            var tb = new ManualPasteTextBox
            {
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill,
                Margin = new Padding(0, topPadding, 0, 0),
                MaxLength = 1,
                Multiline = true,
                TextAlign = HorizontalAlignment.Center
            };
            tb.GotFocus += TextBox_GotFocus;
            tb.KeyUp += TextBox_KeyUp;
            tb.KeyDown += TextBox_KeyDown;
            tb.KeyPress += TextBox_KeyPress;
            tb.MouseDown += TextBox_MouseClick;
            tb.Pasted += TextBox_Pasted;
            InnerTextBoxList.Add(tb);
            textLayoutPanel.Controls.Add(tb, textLayoutPanel.ColumnCount++, 0);
        }
        /// <summary>
        /// Clearing textLayoutPanel makes the next '#' start a new group after this label.
        /// </summary>
        private void AddSeparatorLabelCell()
        {
            textLayoutPanel = null;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            var label = new Label {AutoSize = true, Margin = new Padding(0, topPadding, 0, 0), Text = DivideCellMaskChar};
            layoutPanel.Controls.Add(label, layoutPanel.ColumnCount++, 0);
        }
        /// <summary>
        /// The trailing percent column has no control and absorbs extra width, so the cells stay
        /// packed to the left. It also leaves textLayoutPanel null for the next rebuild.
        /// </summary>
        private void AddEmptyCell()
        {
            textLayoutPanel = null;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layoutPanel.ColumnCount++;
        }
        private TableLayoutPanel CreateTextLayoutPanel()
        {
            return new TableLayoutPanel
            {
                Margin = new Padding(0),
                Padding = new Padding(0),
                RowCount = 1,
                RowStyles = {new RowStyle(SizeType.Percent, 100)},
                ColumnCount = 0,
                BackColor = GetLayoutBackColor(),
                CellBorderStyle = TableLayoutPanelCellBorderStyle.Single,
                Dock = DockStyle.Fill,
                AutoSize = true
            };
        }

        private int topPadding;

        private string cellMask;
        private TableLayoutPanel textLayoutPanel;

        /// <summary>
        /// Mask characters are compared as one-character strings.
        /// </summary>
        private const string DefaultCellMask = @"####";
        private const int DefaultCellWidth = 16;
        private const string DecimalCellMaskChar = @"#";
        private const string DivideCellMaskChar = @"-";

        /// <summary>
        /// The boxes are kept in mask order, and the index in this list drives focus navigation and
        /// text filling.
        /// </summary>
        protected readonly List<TextBox> InnerTextBoxList = new List<TextBox>();

        #region Designer
        private IContainer components;
        private TableLayoutPanel layoutPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // layoutPanel
            // 
            this.layoutPanel.ColumnCount = 1;
            this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutPanel.Location = new System.Drawing.Point(0, 0);
            this.layoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.layoutPanel.Padding = new System.Windows.Forms.Padding(0);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.RowCount = 1;
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutPanel.Size = new System.Drawing.Size(180, 20);
            this.layoutPanel.TabIndex = 0;
            // 
            // CellTextBox
            // 
            this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutPanel);
            this.Name = "CellTextBox";
            this.Size = new System.Drawing.Size(180, 20);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
