/*
 * Keeps a list of command holders, subscribes to each one, draws every entry by hand and remembers
 * where each entry's link was drawn. Measuring counts one line for the title and description, plus
 * one for a status and one for a link. Drawing stores the link rectangle under the item's index,
 * and clicks and mouse moves are tested against those rectangles, so a link responds only after
 * its entry has been drawn. Holder changes are passed to the list's thread and make the entry be
 * measured and drawn again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.CommandListBox
{
    /// <summary>
    /// List of command holders, each drawn as its picture, its title and description, its status
    /// and, for a holder with an action, the action's link. A click on the link raises
    /// CommandLinkClicked; an entry is redrawn whenever its holder reports a change.
    /// </summary>
    public class CommandListBox : ListBox
    {
        public CommandListBox()
        {
            // Variable mode makes OnMeasureItem run for each item, so entries with a status or a
            // link get taller.
            DrawMode = DrawMode.OwnerDrawVariable;
            IntegralHeight = false;
            toolTip = new ToolTip();
        }

        public event CommandLinkEventHandler CommandLinkClicked;

        public void Add([NotNull] ICommandHolder holder)
        {
            if (holder == null)
                throw new ArgumentNullException(nameof(holder));
            // The subscription keeps the list reachable from the holder; Remove and Dispose detach
            // it.
            holder.OnChanged += OnHolderChanged;
            Items.Add(holder);
        }

        public void Remove([NotNull] ICommandHolder holder)
        {
            if (holder == null)
                throw new ArgumentNullException(nameof(holder));
            holder.OnChanged -= OnHolderChanged;
            Items.Remove(holder);
            // Indices after the removed entry shift down, so the stored areas would point at the
            // wrong entries; they are dropped and refilled as entries are drawn again.
            linkAreas.Clear();
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            var holder = (ICommandHolder)Items[e.Index];
            var lines = 1;
            if (!string.IsNullOrEmpty(holder.StatusText))
                lines++;
            if (GetLink(holder) != null)
                lines++;
            var imageHeight = holder.Image == null ? 0 : holder.Image.Height;
            // Example: with Font.Height 15 and both a status and a link there are 3 lines (45);
            // with a 32-pixel picture the height is 6 + max(32, 45) = 51. 255 is the largest
            // height a list box item accepts.
            e.ItemHeight = Math.Min(255, 2 * padding + Math.Max(imageHeight, lines * Font.Height));
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            var holder = (ICommandHolder)Items[e.Index];
            var selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            var textColor = selected ? SystemColors.HighlightText : ForeColor;
            var left = e.Bounds.X + padding;
            var top = e.Bounds.Y + padding;
            if (holder.Image != null)
            {
                e.Graphics.DrawImage(holder.Image, left, top, holder.Image.Width, holder.Image.Height);
                left += holder.Image.Width + padding;
            }
            // Clamped so that a narrow list gives empty rectangles rather than negative widths.
            var width = Math.Max(0, e.Bounds.Right - left - padding);
            var lineHeight = Font.Height;

            using (var boldFont = new Font(Font, FontStyle.Bold))
            {
                var titleWidth = 0;
                if (!string.IsNullOrEmpty(holder.Title))
                {
                    TextRenderer.DrawText(e.Graphics, holder.Title, boldFont, new Rectangle(left, top, width, lineHeight), textColor, lineFlags);
                    // Measured with a trailing space, so the normal-weight description starts one
                    // space after the bold title on the same line.
                    titleWidth = TextRenderer.MeasureText(e.Graphics, holder.Title + " ", boldFont, Size.Empty, lineFlags).Width;
                }
                TextRenderer.DrawText(e.Graphics, holder.Description, Font, new Rectangle(left + titleWidth, top, Math.Max(0, width - titleWidth), lineHeight), textColor, lineFlags);
            }
            top += lineHeight;
            if (!string.IsNullOrEmpty(holder.StatusText))
            {
                TextRenderer.DrawText(e.Graphics, holder.StatusText, Font, new Rectangle(left, top, width, lineHeight), textColor, lineFlags);
                top += lineHeight;
            }
            var link = GetLink(holder);
            if (link == null)
            {
                // An entry that no longer has a link loses its old area, so clicks there stop
                // firing.
                linkAreas.Remove(e.Index);
            }
            else
            {
                using (var linkFont = new Font(Font, FontStyle.Underline))
                {
                    // Only the text's width is clickable, not the whole line, and it is capped at
                    // the room left.
                    var linkWidth = Math.Min(width, TextRenderer.MeasureText(e.Graphics, link.Text, linkFont, Size.Empty, lineFlags).Width);
                    var linkArea = new Rectangle(left, top, linkWidth, lineHeight);
                    TextRenderer.DrawText(e.Graphics, link.Text, linkFont, linkArea, selected ? SystemColors.HighlightText : linkColor, lineFlags);
                    // The area is keyed by item index; FindLinkAt, and through it the click and
                    // the hand cursor, use the rectangle from the latest draw.
                    linkAreas[e.Index] = linkArea;
                }
            }
            e.DrawFocusRectangle();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var index = FindLinkAt(e.Location);
            if (index < 0)
                return;
            var holder = Items[index] as ICommandHolderWithAction;
            var link = holder?.ActionLink;
            // The holder is the sender, and its link is read again at click time.
            if (link != null)
                CommandLinkClicked?.Invoke(holder, new CommandLinkEventArgs(link));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor = FindLinkAt(e.Location) >= 0 ? Cursors.Hand : Cursors.Default;
            var index = IndexFromPoint(e.Location);
            // The tooltip changes only when the pointer moves to another entry, or off all entries
            // (-1), not on every move.
            if (index == toolTipIndex)
                return;
            toolTipIndex = index;
            var provider = index >= 0 && index < Items.Count ? Items[index] as IToolTipProvider : null;
            // For an entry that gives no tooltip, the null text clears the tooltip.
            toolTip.SetToolTip(this, provider?.GetToolTipText());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching stops holders that outlive the list from calling into a disposed
                // control.
                foreach (var holder in Items)
                    ((ICommandHolder)holder).OnChanged -= OnHolderChanged;
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holders may report changes from a worker thread; the entry is measured and drawn again
        /// on the list's own thread.
        /// </summary>
        private void OnHolderChanged(ICommandHolder holder)
        {
            // BeginInvoke needs a window handle; without one the change is handled on the caller's
            // thread.
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new Action<ICommandHolder>(OnHolderChanged), holder);
                return;
            }
            // The holder may have been removed while the call was queued; then the index is -1 and
            // nothing is redrawn.
            var index = Items.IndexOf(holder);
            if (index >= 0)
                RefreshItem(index);
        }

        private int FindLinkAt(Point point)
        {
            var index = IndexFromPoint(point);
            // The point counts only if a link was drawn for that entry and the point lies inside
            // it.
            return index >= 0 && linkAreas.TryGetValue(index, out var area) && area.Contains(point) ? index : -1;
        }

        [CanBeNull]
        private static CommandLinkData GetLink(ICommandHolder holder)
        {
            return (holder as ICommandHolderWithAction)?.ActionLink;
        }

        /// <summary>
        /// The gap in pixels around the entry and between the picture and the text.
        /// </summary>
        private const int padding = 3;
        private const TextFormatFlags lineFlags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
        private static readonly Color linkColor = Color.FromArgb(0, 102, 204);
        private readonly Dictionary<int, Rectangle> linkAreas = new Dictionary<int, Rectangle>();
        private readonly ToolTip toolTip;
        /// <summary>
        /// -1 stands for no entry, so the first move over any entry sets its tooltip.
        /// </summary>
        private int toolTipIndex = -1;
    }
}
