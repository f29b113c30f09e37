/*
 * A borderless popup form holding one docked ListBox that works as a pick list. Setting Items
 * refills the list and resizes the form. MeasureItem and DrawItem are passed on to subscribers, so
 * an owner can draw the rows. A click or Enter raises ItemSelected with the selected item. Up on
 * the first row or Down on the last clears the selection and raises ReturnFocus, so the owner can
 * take keyboard focus back.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.ExtendedComboBox
{
    public class AutoCompleteList : Form
    {
        public AutoCompleteList()
        {
            InitializeComponent();
        }
        public event EventHandler<MeasureItemEventArgs> MeasureItem;
        public event EventHandler<DrawItemEventArgs> DrawItem;
        public event Action<object> ItemSelected;
        public event Action ReturnFocus;
        public ListBox ListBox { get { return listBox; } }

        /// <summary>
        /// Each assignment replaces the list contents and recomputes the form height.
        /// </summary>
        public object[] Items
        {
            get { return items; }
            set
            {
                items = value;
                listBox.Items.Clear();
                listBox.Items.AddRange(value);
                SetHeight();
            }
        }

        /// <summary>
        /// Like Items, this recomputes the height at once, so the two may be set in either order.
        /// </summary>
        public int MaxDropDownItems
        {
            get { return maxDropDownItems; }
            set
            {
                maxDropDownItems = value;
                SetHeight();
            }
        }

        public DrawMode DrawMode
        {
            get { return listBox.DrawMode; }
            set { listBox.DrawMode = value; }
        }

        private void listBox1_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if(MeasureItem != null)
                MeasureItem(sender, e);
        }
        private void listBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            if(DrawItem != null)
                DrawItem(sender, e);
        }

        private void listBox1_Click(object sender, EventArgs e)
        {
            FireItemSelected();
        }

        private void FireItemSelected()
        {
            if (ItemSelected != null && listBox.SelectedItem != null)
                ItemSelected(listBox.SelectedItem);
        }

        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Moving past either end of the list gives focus back instead of stopping, and the key
            // is consumed so the ListBox does not act on it too.
            if ((e.KeyCode == Keys.Up && listBox.SelectedIndex == 0) || (e.KeyCode == Keys.Down && listBox.SelectedIndex == listBox.Items.Count - 1))
            {
                e.Handled = true;
                ReturnFocusBack();
            }
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                FireItemSelected();
            }
        }

        private void ReturnFocusBack()
        {
            listBox.SelectedItems.Clear();
            if (ReturnFocus != null)
                ReturnFocus();
        }

        /// <summary>
        /// The form height is one row height times the smaller of maxDropDownItems and the item
        /// count, plus 2 for the border. For example, with 20-pixel rows, a limit of 8 and 3 items,
        /// the height is 20*3+2 = 62.
        /// </summary>
        private void SetHeight()
        {
            if (items == null)
            {
                Height = 0;
                return;
            }
            int itemHeight;
            if (MeasureItem != null)
            {
                // When a subscriber measures rows, item 0 is measured and that height is used for
                // every row.
                var e = new MeasureItemEventArgs(listBox.CreateGraphics(), 0);
                MeasureItem(listBox, e);
                itemHeight = e.ItemHeight;
            }
            else
                itemHeight = listBox.ItemHeight;
            Height = itemHeight * Math.Min(maxDropDownItems, items.Length) + 2;
            Refresh();
        }

        private object[] items;
        private int maxDropDownItems;

        private void InitializeComponent()
        {
            this.listBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox
            // 
            this.listBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.FormattingEnabled = true;
            this.listBox.Location = new System.Drawing.Point(0, 0);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(596, 340);
            this.listBox.TabIndex = 0;
            this.listBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox1_DrawItem);
            this.listBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.listBox1_MeasureItem);
            this.listBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox_KeyDown);
            this.listBox.Click += new System.EventHandler(this.listBox1_Click);
            // 
            // AutoCompleteList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 340);
            this.Controls.Add(this.listBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoCompleteList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "AutoCompleteList";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox listBox;
    }
}
