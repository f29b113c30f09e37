/*
 * Extends the combo box with a cue hint, owner-drawn items that can span several text lines, and a
 * separate suggestion list that pops up under the control while the user types. Key presses mark
 * the text as needing filtering. A 500 ms timer then asks GetFilteredItems for matches and either
 * fills and shows the list, or hides it and raises EmptySearchResult when nothing matches. The
 * combo and the list share one drawing and measuring routine, so item heights and the drop-down
 * height follow ItemLineCount. Picking a suggestion sets SelectedItem, and ordinary selection
 * changes hide the list.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.WinAPI;
using TelnoVik.LIT.ReportsSender.Gui.CueTextBox;

namespace TelnoVik.LIT.ReportsSender.Gui.ExtendedComboBox
{
    internal class ExtendedComboBox : ComboBox
    {
        /// <summary>
        /// Protected, so only derived classes create it. The list must exist before
        /// SetPaintStrategy, which attaches drawing and measuring handlers to it. The timer runs
        /// from construction but does nothing until needFilter is set.
        /// </summary>
        protected ExtendedComboBox()
        {
            itemLineCount = defaultLineCount;

            cuePaintStrategy = new VisualStyleStrategy(this, () => Cue);

            onSelectedIndexChangedHandler = DefaultOnSelectedIndexChangedHandler;
            autoCompleteList = new AutoCompleteList { MaxDropDownItems = 8 };
            autoCompleteList.ItemSelected += autoCompleteList_ItemSelected;
            autoCompleteList.ReturnFocus += autoCompleteList_ReturnFocus;

            filterTimer = new Timer { Enabled = true, Interval = filterInterval };
            filterTimer.Tick += filterTimer_Tick;

            SetPaintStrategy();
        }

        public override void Refresh()
        {
            SetDropDownHeight();
            autoCompleteList.MaxDropDownItems = MaxDropDownItems;
            base.Refresh();
        }

        public string Cue
        {
            get { return cue; }
            set
            {
                // Null is stored as empty, and the cue is repainted only when the text actually
                // changes.
                if (value == null)
                    value = string.Empty;
                if (cue.Equals(value)) return;
                cue = value;
                cuePaintStrategy.UpdateCue();
            }
        }

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event EventHandler EmptySearchResult = (a, b) => { };

        //защищённые рядовые поля
        protected Color HighlightColor = SystemColors.Highlight;
        /// <summary>
        /// Inner margin in pixels around an item's text, used both when drawing and when measuring.
        /// </summary>
        protected const int itemPadding = 4;
        /// <summary>
        /// Vertical gap in pixels between the text lines of one multi-line item.
        /// </summary>
        protected const int lineSpacing = 4;

        //приватные рядовые поля
        private string cue = string.Empty;
        /// <summary>
        /// Null only while the selection is reset after the drop-down closes; during that time
        /// OnSelectedIndexChanged neither hides the list nor raises the event.
        /// </summary>
        private Action<EventArgs> onSelectedIndexChangedHandler;

        private readonly ICuePaintStrategy cuePaintStrategy;
        private readonly AutoCompleteList autoCompleteList;
        private readonly Timer filterTimer;
        /// <summary>
        /// Set by any key press except Enter and Escape, and cleared once the timer has filtered.
        /// </summary>
        private bool needFilter;

        protected override void WndProc(ref Message m)
        {
            if (!HandleMessage(ref m))
                base.WndProc(ref m);
        }

        protected override void OnEnter(EventArgs e)
        {
            cuePaintStrategy.UpdateCue();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Leaving the control closes the suggestion list and refreshes the cue.
            HideAutoCompleteList();
            cuePaintStrategy.UpdateCue();
            base.OnLeave(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            //обновляем выезжающий список
            UpdateAutoCompleteListLocationAndWidth();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Up or Down while the list is open moves focus into it, selecting the first item for
            // Down and the last for Up. Alt with an arrow is left to the combo's own drop-down.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                if (autoCompleteList.Visible && !e.Alt)
                {
                    e.Handled = true;
                    autoCompleteList.ListBox.SelectedIndex = e.KeyCode == Keys.Down ? 0 : autoCompleteList.ListBox.Items.Count - 1;
                    autoCompleteList.ListBox.Focus();
                }
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Escape closes an open list and is consumed. Enter and Escape never trigger
            // filtering; any other character does.
            if (e.KeyChar == (char)Keys.Escape && autoCompleteList.Visible)
            {
                e.Handled = true;
                HideAutoCompleteList();
            }

            if (e.KeyChar != (char)Keys.Enter && e.KeyChar != (char)Keys.Escape)
                needFilter = true;
            base.OnKeyPress(e);
        }

        protected override void OnRegionChanged(EventArgs e)
        {
            base.OnRegionChanged(e);

            //обновляем выезжающий список
            UpdateAutoCompleteListLocationAndWidth();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Calls only the current handler and never base directly, so while it is null no
            // SelectedIndexChanged is raised.
            if (onSelectedIndexChangedHandler != null)
                onSelectedIndexChangedHandler(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            cuePaintStrategy.UpdateCue();
            base.OnHandleCreated(e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            // Opening the native drop-down closes the suggestion list, so the two never show
            // together.
            HideAutoCompleteList();
            base.OnDropDown(e);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            // Setting SelectedItem to null and back reapplies the same selection. With the handler
            // detached, these two changes raise no SelectedIndexChanged.
            onSelectedIndexChangedHandler = null;
            var tempItem = SelectedItem;
            SelectedItem = null;
            SelectedItem = tempItem;
            onSelectedIndexChangedHandler = DefaultOnSelectedIndexChangedHandler;

            base.OnDropDownClosed(e);
        }

        //защищённые рядовые методы
        protected virtual System.Collections.Generic.IEnumerable<object> GetFilteredItems(string filter)
        {
            // The default returns every item unfiltered; derived classes narrow it by the typed
            // text.
            return Items.Cast<object>();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // While the list is open, Return and Escape count as input keys. They then reach this
            // control's key handlers instead of being taken as dialog keys by the form.
            if (keyData == Keys.Return || keyData == Keys.Escape)
                if (autoCompleteList.Visible)
                    return true;

            return base.IsInputKey(keyData);
        }

        protected virtual void OnDrawItemLines(DrawItemEventArgs e, object item, string highlightPart, Font font, RectangleF[] rectangle)
        {
        }

        //ПВМ по строкам
        protected int ItemLineCount
        {
            get { return itemLineCount; }
            set
            {
                if (value == itemLineCount) return;
                itemLineCount = value;
                // Any change in line count resizes the drop-down to match the new item height.
                SetDropDownHeight();
            }
        }

        //метод для получения высоты шрифта
        private static int GetTextHeight(Graphics graphics, Font font) { return (int)(graphics.MeasureString("Тестовая строка", font)).Height; }

        //OnDrawItem для комбо и списка используется одна и та же логика
        //Отрисовка производится на основании вызова OnDrawItemLines
        //таким образом она добавлена, что при ItemLinesCoun равном 1 и без доопределения OnDrawItemLines работает как обычный комбобокс
        private int itemLineCount;
        private void OnDrawItem(DrawItemEventArgs e, Func<int, object> getItem, string highlightPart, Color backColor, int width, Font font)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                object item = getItem(e.Index);
                bool isSelected = e.State.HasFlag(DrawItemState.Selected);
                Graphics graphics = e.Graphics;
                var rect = e.Bounds;
                // Leaves room for a vertical scrollbar plus padding on the right.
                width -= SystemInformation.VerticalScrollBarWidth + itemPadding;
                ListBoxHelper.FixedDrawBackground(graphics, isSelected ? HighlightColor : backColor, rect);
                // The edit field draws the plain item text on one line, shifted left by cx so the
                // caret lines up. List entries instead get one rectangle per line, handed to
                // OnDrawItemLines.
                if (e.State.HasFlag(DrawItemState.ComboBoxEdit))
                {
                    const int cx = 2;//величина смещения текста в поле редактирования комбобокса. Не влияет на отрисовку, но влияет на положение курсора ввода
                    var rectF = new RectangleF(rect.X + itemPadding - cx, rect.Y, width, rect.Height);
                    graphics.SmartDrawString(item.ToString(), font, SystemBrushes.ControlText, rectF, null, SystemBrushes.ControlText);
                }
                else
                {
                    var rectangle = new RectangleF[ItemLineCount];
                    int textHeight = GetTextHeight(e.Graphics, font);
                    for (int i = 0; i < ItemLineCount; i++)
                    {
                        // Line i starts at Y + 4 + i*(textHeight + 4). With textHeight 13, two
                        // lines start at Y+4 and Y+21.
                        rectangle[i] = new RectangleF(rect.X + itemPadding, rect.Y + itemPadding + i * (textHeight + lineSpacing), width, textHeight);
                    }
                    OnDrawItemLines(e, item, highlightPart, font, rectangle);

                    // Unselected items get a light separator on their bottom pixel row.
                    if (!isSelected)
                        graphics.DrawLine(SystemPens.ControlLight, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                }
            }
            e.DrawFocusRectangle();
        }

        private void DefaultOnSelectedIndexChangedHandler(EventArgs e)
        {
            HideAutoCompleteList();
            base.OnSelectedIndexChanged(e);
        }

        //метод, который делает ExtendedComboBoxчто хочет для его прорисовки
        //для выезжающего списка аналогично
        private void SetPaintStrategy()
        {
            DrawMode = DrawMode.OwnerDrawVariable;
            autoCompleteList.DrawMode = DrawMode.OwnerDrawVariable;

            // The combo's own items get no highlight text, while the list passes the current Text
            // as the part to highlight.
            DrawItem += (sender, arg) => OnDrawItem(arg, i => Items[i], string.Empty, BackColor, DropDownWidth, Font);
            autoCompleteList.DrawItem += (sender, arg) => OnDrawItem(arg, i => autoCompleteList.Items[i], Text, BackColor, autoCompleteList.Width, Font);

            MeasureItem += (sender, arg) => OnMeasureItem(arg, DropDownWidth, Font);
            autoCompleteList.MeasureItem += (sender, arg) => OnMeasureItem(arg, autoCompleteList.Width, autoCompleteList.Font);

            SetDropDownHeight();
        }

        //методы для определения высоты выпадающего списка
        private void SetDropDownHeight()
        {
            // Measures a notional item through the same OnMeasureItem to size the drop-down. With
            // 21-pixel items and MaxDropDownItems 8, the height is 21*8 + 2 = 170.
            var measureItemEventArgs = new MeasureItemEventArgs(CreateGraphics(), 0);
            OnMeasureItem(measureItemEventArgs, DropDownWidth, Font);
            int itemHeight = measureItemEventArgs.ItemHeight;
            DropDownHeight = itemHeight * MaxDropDownItems + borderSize;
        }

        //метод для обработки таймера, занимающегося фильтрацией предложения автодополнения
        private void filterTimer_Tick(object sender, EventArgs e)
        {
            // A hidden combo with a visible list counts as an empty result: the list is hidden and
            // EmptySearchResult is raised.
            if (!Visible && autoCompleteList.Visible)
            {
                ResetAutoCompleteResults();
            }
            if (!needFilter) return;
            UpdateAutoCompleteListLocationAndWidth();
            var filteredItems = GetFilteredItems(Text).ToArray();
            if (filteredItems.Length == 0)
                ResetAutoCompleteResults();
            else
            {
                autoCompleteList.Items = filteredItems;
                autoCompleteList.Refresh();
                // Unsubscribing first keeps a single LocationChanged handler however many ticks
                // pass, so moving the form repositions the list once per move.
                if (TopLevelControl != null)
                {
                    TopLevelControl.LocationChanged -= TopLevelControl_LocationChanged;
                    TopLevelControl.LocationChanged += TopLevelControl_LocationChanged;
                }
                if (!autoCompleteList.Visible)
                {
                    // Showing the list can take focus. Focus comes back here and the caret is
                    // restored with no selection, so typing continues in place.
                    var selectionStart = SelectionStart;
                    autoCompleteList.Show(this);
                    Focus();
                    SelectionLength = 0;
                    SelectionStart = selectionStart;
                }
            }
            needFilter = false;
        }

        //метод для обработки состояния, когда фильтрация дала нулевой результат
        private void ResetAutoCompleteResults()
        {
            HideAutoCompleteList();
            EmptySearchResult(this, EventArgs.Empty);
        }

        //скрыть выезжающий список
        private void HideAutoCompleteList()
        {
            if (autoCompleteList.Visible)
                autoCompleteList.Hide();
        }

        //метод для обработки сообщений основных контролов для работы с выезжающим списком
        private bool HandleMessage(ref Message m)
        {
            // Only mouse-wheel messages are taken while the list is open. They go to the list box
            // and are not passed to the combo, so the wheel scrolls the suggestions instead of the
            // combo's items.
            if (autoCompleteList == null || !autoCompleteList.Visible)
                return false;
            if (m.Msg == CommonWinMessages.WM_MOUSEWHEEL)
                Funcs.SendMessage(autoCompleteList.ListBox.Handle, m.Msg, m.WParam, m.LParam);
            else
                return false;
            return true;
        }

        private void autoCompleteList_ReturnFocus()
        {
            Focus();
        }

        private void TopLevelControl_LocationChanged(object sender, EventArgs e)
        {
            // Reuses the region handler so the list follows the window when it moves.
            OnRegionChanged(e);
        }

        private void autoCompleteList_ItemSelected(object item)
        {
            SelectedItem = item;
            HideAutoCompleteList();
        }

        private void UpdateAutoCompleteListLocationAndWidth()
        {
            // Puts the list's top-left corner just below the display rectangle, in screen
            // coordinates, and makes it as wide as the drop-down.
            autoCompleteList.Location = RectangleToScreen(DisplayRectangle).Location + new Size(0, DisplayRectangle.Height);
            autoCompleteList.Width = DropDownWidth;
            autoCompleteList.Refresh();
        }

        private void OnMeasureItem(MeasureItemEventArgs e, int width, Font font)
        {
            // Height is lines*textHeight + 2*4 padding + 4 per gap between lines. With textHeight
            // 13, one line gives 21 and two lines give 38.
            var itemHeight = GetTextHeight(e.Graphics, font) * ItemLineCount + itemPadding * 2 + lineSpacing * (ItemLineCount - 1);
            e.ItemWidth = width;
            e.ItemHeight = itemHeight;
        }

        /// <summary>
        /// Timer period in milliseconds; filtering lags the last key press by up to this long.
        /// </summary>
        private const int filterInterval = 500;
        private const int defaultLineCount = 1;
        private const int borderSize = 2;
    }
}
