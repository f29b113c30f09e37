/*
 * Takes over painting of a sortable list view. Headers are drawn by default, and each item gets
 * only a focus rectangle. Each cell paints its background, the state and small images in the first
 * column, and then its text. Before the text is drawn, any parts that match SearchHighlightStrings
 * get yellow rectangles, found by a per-column text finder built from the columns provider. Text
 * widths are measured the same way the control lays out text, so the rectangles line up with the
 * drawn glyphs and collapse onto the ellipsis when a match falls in the truncated tail.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public class ListViewCustomDrawer<T> where T : IComparable
    {
        /// <summary>
        /// Switching the list view to owner draw and attaching the three draw handlers here makes
        /// this drawer responsible for all item painting from construction onwards.
        /// </summary>
        public ListViewCustomDrawer(ListViewExtendedSortable<T> listView)
        {
            SearchHighlightStrings = null;

            listView.OwnerDraw = true;
            this.listView = listView;
            listView.DrawColumnHeader += listView_DrawColumnHeader;
            listView.DrawItem += listView_DrawItem;
            listView.DrawSubItem += listView_DrawSubItem;
            // The indent is fixed at construction. It is 23 pixels when a non-empty state image
            // list is already attached and 0 otherwise, so a state image list added later does not
            // shift the first column's text.
            imageColumnIndentation = HasImageListNotEmpty(listView.StateImageList) ? DefaultStateImageIndentation : 0;

            AdjustImageListSize();
            InitTextFinders();
        }

        [CanBeNull]
        public string[] SearchHighlightStrings { get; set; }

        private bool HasImageListNotEmpty(ImageList imageList)
        {
            return imageList != null && imageList.Images.Count > 0;
        }

        private void AdjustImageListSize()
        {
            if (listView.SmallImageList == null)
                listView.SmallImageList = new ImageList {ImageSize = new Size(16, 16)};
        }

        private void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Only the focus rectangle is drawn here. All cell content comes from
        /// listView_DrawSubItem.
        /// </summary>
        private void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            if ((e.State & ListViewItemStates.Focused) != 0)
                e.DrawFocusRectangle();
        }

        private void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            DrawItemBackGround(e);

            bool isFirst = e.ColumnIndex == 0;

            var graphics = e.Graphics;
            if (isFirst)
            {
                if (e.Item.StateImageIndex >= 0)
                    listView.StateImageList.Draw(graphics, e.Bounds.X + cellHorizontalIndent + 1, e.Bounds.Y + 1, e.Item.StateImageIndex);

                if (e.Item.ImageIndex >= 0)
                    listView.SmallImageList.Draw(graphics, e.Bounds.X + imageColumnIndentation, e.Bounds.Y + 1, e.Item.ImageIndex);
            }

            string text = e.SubItem.Text;
            string columnName = e.Header.Tag as string;
            Color color = GetSubItemColor(e.Item.ForeColor, columnName, e.Item.Tag);
            Font font = e.Item.Font;
            int xIndent = isFirst ? imageColumnIndentation : cellHorizontalIndent;
            Rectangle rect = new Rectangle(e.Bounds.X + xIndent, e.Bounds.Y + 2, e.Bounds.Width - xIndent, e.Bounds.Height - 2);
            ColumnTextFinder<T> columnFinder = null;
            // If no finder is cached for the column, for example because the provider gained a
            // column after construction, all finders are rebuilt and the lookup is retried. A null
            // column name, or a name the provider still lacks, falls back to the default finder.
            if (columnName != null)
            {
                textFinders.TryGetValue(columnName, out columnFinder);
                if (columnFinder == null)
                    InitTextFinders();
                textFinders.TryGetValue(columnName, out columnFinder);
            }
            DrawTextWithHighlighting(graphics, text, columnFinder ?? defaultTextFinder, font, rect, color);
        }

        /// <summary>
        /// The column's GetColor wins unless it returns Color.Empty, in which case the item's
        /// ForeColor is used. The item Tag is cast to T, so items must carry their value in Tag.
        /// </summary>
        private Color GetSubItemColor(Color itemColor, string columnName, object itemTag)
        {
            if (!string.IsNullOrEmpty(columnName))
            {
                var itemColor2 = listView.ColumnsProvider.Columns[columnName].GetColor((T)itemTag);
                if (itemColor2 != Color.Empty)
                    return itemColor2;
            }
            return itemColor;
        }

        /// <summary>
        /// A disabled list paints every cell in the control colour. A selected item gets light blue
        /// only while the list has focus and the control colour otherwise. Unselected items use the
        /// item or sub-item back colour, as UseItemStyleForSubItems selects. The fill is inset by
        /// one pixel on each side.
        /// </summary>
        private void DrawItemBackGround(DrawListViewSubItemEventArgs e)
        {
            using (Brush backgroundBrush = new SolidBrush(
                       !listView.Enabled ?
                           SystemColors.Control :
                           e.Item.Selected ? listView.Focused ? SelectedItemColor : SystemColors.Control :
                           e.Item.UseItemStyleForSubItems ? e.Item.BackColor : e.SubItem.BackColor))
            {
                e.Graphics.FillRectangle(backgroundBrush, e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2, e.Bounds.Height - 2);
            }
        }

        /// <summary>
        /// A null search list is treated as empty, so no highlights are drawn. Highlights are
        /// painted before the text so the glyphs stay on top, and the text is cut with an ellipsis
        /// at the cell's end.
        /// </summary>
        private void DrawTextWithHighlighting(Graphics graphics, string text, TextFinder textFinder, Font font, Rectangle rect, Color color)
        {
            var strings = SearchHighlightStrings ?? new string[] { };
            var highlightRects = textFinder.FindTextParts(text, strings)
                .Select(part => GetHighlightRectangle(text, font, rect, part.Index, part.Length));
            highlightRects = rectangleOptimizer.Optimize(highlightRects);
            foreach (var highlightRectangle in highlightRects)
                DrawHighlightRectangle(graphics, highlightRectangle);
            TextRenderer.DrawText(graphics, text, font, rect, color, TextFormatFlags.EndEllipsis);
        }

        private void DrawHighlightRectangle(Graphics graphics, Rectangle highlightRectangle)
        {
            graphics.FillRectangle(highlightBackgroundBrush, highlightRectangle);
            graphics.DrawRectangle(highlightBorderPen, highlightRectangle);
        }

        private void InitTextFinders()
        {
            listView.ColumnsProvider.Columns.ForEach(pair => textFinders[pair.Key] = new ColumnTextFinder<T>(pair.Value));
            defaultTextFinder = ColumnTextFinder<T>.CreateDefaultColumnTextFinder();
        }

        /// <summary>
        /// The rectangle starts after the measured width of the preceding text plus the 3-pixel
        /// indent, has the width of the match, and is clipped to the cell. If even the match's
        /// first character would not fit before the ellipsis, the highlight moves to a narrow strip
        /// at the right edge instead. For example, with a cell 100 wide, preceding text 80, first
        /// char 7 and ellipsis 12, 80 + 7 + 12 + 6 = 105 ≥ 100, so the strip starts at X + 98 and
        /// is 2 pixels wide.
        /// </summary>
        private static Rectangle GetHighlightRectangle(string text, Font font, Rectangle rect, int highlightStart, int highlightLength)
        {
            var textBefore = text.Substring(0, highlightStart);
            var highlightedText = text.Substring(highlightStart, highlightLength);
            var firstHighlightedChar = text.Substring(highlightStart, 1);

            var textSizeBeforeHighlight = MeasureText(textBefore, font);
            var ellipsisSize = MeasureText(EllipsisStr, font);
            var highlightedTextSize = MeasureText(highlightedText, font);
            var firstHighlightCharSize = MeasureText(firstHighlightedChar, font);

            Rectangle highlightRectangle = new Rectangle(rect.X + cellHorizontalIndent + textSizeBeforeHighlight.Width - 1, rect.Y, highlightedTextSize.Width, highlightedTextSize.Height);
            highlightRectangle.Intersect(rect);
            var useEllipsis = textSizeBeforeHighlight.Width + firstHighlightCharSize.Width + ellipsisSize.Width + 2*cellHorizontalIndent >= rect.Width;
            if (useEllipsis)
            {
                var ellipsisWidth = Math.Min(cellHorizontalIndent, rect.Width) - 1;
                highlightRectangle = new Rectangle(rect.X + rect.Width - ellipsisWidth, rect.Y, ellipsisWidth, highlightedTextSize.Height);
            }
            return highlightRectangle;
        }

        //соответствует поведению контрола
        private static Size MeasureText(string text, Font font)
        {
            // The text is measured with a dot appended and the dot's own width is subtracted, so
            // trailing spaces still count towards the width. For example, "ab " is measured as "ab
            // ." minus ".". Empty text gives width 0 but still a full line height.
            Size maxSize = new Size(int.MaxValue, int.MaxValue);
            var dotTextSize = TextRenderer.MeasureText(".", font, maxSize, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            var textSize = TextRenderer.MeasureText(text + ".", font, maxSize, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            return new Size(textSize.Width - dotTextSize.Width, textSize.Height);
        }

        /// <summary>
        /// Caches one finder per column key, filled by InitTextFinders and refilled on a lookup
        /// miss.
        /// </summary>
        private readonly Dictionary<string, ColumnTextFinder<T>> textFinders = new Dictionary<string, ColumnTextFinder<T>>();
        private readonly ListViewExtendedSortable<T> listView;
        private readonly SolidBrush highlightBackgroundBrush = new SolidBrush(Color.FromArgb(255, 255, 0));
        private readonly Pen highlightBorderPen = new Pen(new SolidBrush(Color.FromArgb(240, 240, 0)), 1);
        private readonly int imageColumnIndentation;
        private static readonly Color SelectedItemColor = Color.FromArgb(196, 225, 255);
        const int DefaultStateImageIndentation = 23;
        private static readonly RectangleOptimizer rectangleOptimizer = new RectangleOptimizer();
        private const string EllipsisStr = "...";
        private ColumnTextFinder<T> defaultTextFinder;
        private const int cellHorizontalIndent = 3;
    }
}
