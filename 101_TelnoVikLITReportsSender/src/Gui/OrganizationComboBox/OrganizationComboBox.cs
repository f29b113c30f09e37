/*
 * Keeps the full list of offered organizations in a private list and shows a filtered copy of it
 * in Items. SetOrganizationsList rebuilds that list and shows all of it. Each text edit runs
 * OnTextUpdate, which keeps the holders Matches accepts, shows them, puts back the typed text and
 * caret, and raises EmptySearchResult when none is left. SelectOrganizationHolder shows the full
 * list again when the wanted organization was filtered out. Items are owner-drawn with variable
 * height: OnMeasureItem sets each height, and OnDrawItem paints the name above the INN-KPP.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox
{
    /// <summary>
    /// A choice of an organization, typed into: the list narrows to the organizations whose fields of the search mode
    /// (name, INN-KPP, registration numbers, OKPO) hold the text typed, and tells when none does. An organization is
    /// drawn on two lines (its name, then its INN-KPP), or on as many as its text needs.
    /// </summary>
    public class OrganizationComboBox : CueComboBox
    {
        public OrganizationComboBox()
        {
            // DropDown lets the user type into the box, and OnTextUpdate filters on what is typed.
            DropDownStyle = ComboBoxStyle.DropDown;
            // With OwnerDrawVariable, WinForms asks OnMeasureItem for each item's height and calls
            // OnDrawItem to paint it.
            DrawMode = DrawMode.OwnerDrawVariable;
            SearchMode = OrganizationSearchMode.All;
        }

        /// <summary>The typed text matches no organization.</summary>
        public event EventHandler EmptySearchResult = (sender, args) => { };

        public OrganizationComboBoxPaintMode PaintMode { get; set; }

        /// <summary>
        /// Matches tests this value flag by flag with HasFlag, so one mode may combine several
        /// fields.
        /// </summary>
        public OrganizationSearchMode SearchMode { get; set; }

        public string Cue
        {
            get => CueText;
            set => CueText = value;
        }

        /// <summary>
        /// Null when nothing is chosen.
        /// </summary>
        [CanBeNull]
        public OrganizationHolder SelectedOrganizationHolder => SelectedItem as OrganizationHolder;

        /// <summary>Offers the organizations (none for null); keeps the one chosen when asked and it is still offered.</summary>
        public void SetOrganizationsList([CanBeNull] IEnumerable<IOrganization> organizations, bool keepSelectedOrg)
        {
            // The organization is read before the items are replaced, because clearing Items drops
            // the combo box's selection.
            var selected = keepSelectedOrg ? SelectedOrganizationHolder?.Organization : null;
            // A null sequence gives an empty list. The suitable PFR organization is looked up
            // here, once per organization, each time the list is set.
            holders = (organizations ?? Enumerable.Empty<IOrganization>()).Select(organization => new OrganizationHolder(organization, organization.FindSuitablePfrOrganization())).ToList();
            ShowHolders(holders);
            // Reselection compares organizations with Equals, so an equal new instance stays
            // chosen. Without keepSelectedOrg, null clears the choice.
            SelectOrganizationHolder(selected);
        }

        /// <summary>Chooses the organization (nothing for null or one not offered).</summary>
        public void SelectOrganizationHolder([CanBeNull] IOrganization organization)
        {
            // If typed text has filtered the organization out of the shown items, the full list is
            // shown again so it can be found.
            if (organization != null && !Items.Cast<OrganizationHolder>().Any(holder => Equals(holder.Organization, organization)))
                ShowHolders(holders);
            // An organization absent from the full list gives null and clears the choice.
            SelectedItem = organization == null ? null : Items.Cast<OrganizationHolder>().FirstOrDefault(holder => Equals(holder.Organization, organization));
        }

        /// <summary>Whether the holder's fields of the search mode hold the text (any holder for an empty text).</summary>
        public bool Matches([NotNull] OrganizationHolder holder, [CanBeNull] string text)
        {
            // Blank text matches every holder, so emptying the box shows the whole list again.
            if (string.IsNullOrWhiteSpace(text))
                return true;
            var fields = new List<string>();
            if (SearchMode.HasFlag(OrganizationSearchMode.Title))
                fields.Add(holder.Title);
            if (SearchMode.HasFlag(OrganizationSearchMode.InnKpp))
                fields.Add(holder.Organization.GetInnKpp().ToString());
            if (SearchMode.HasFlag(OrganizationSearchMode.PfrRegNumbers))
                fields.AddRange(holder.PfrRegNumbers);
            if (SearchMode.HasFlag(OrganizationSearchMode.Okpo))
                fields.Add(holder.Organization.Okpo);
            if (SearchMode.HasFlag(OrganizationSearchMode.FssRegNumbers))
                fields.Add(holder.Organization.FssRegNumber);
            // Surrounding spaces are trimmed and case is ignored in the current culture, so " abc
            // " matches the title "ABC Ltd".
            var typed = text.Trim();
            // Null fields, such as a missing OKPO, are skipped. One field containing the text is
            // enough.
            return fields.Any(field => field != null && field.IndexOf(typed, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        protected override void OnTextUpdate(EventArgs e)
        {
            // The text and caret are saved before Items are replaced and set back after, so the
            // box keeps what was typed and where.
            base.OnTextUpdate(e);
            var text = Text;
            var caret = SelectionStart;
            // The filter runs over the full list, not the shown items, so deleting characters
            // widens the result again.
            var found = holders.Where(holder => Matches(holder, text)).ToList();
            ShowHolders(found);
            Text = text;
            SelectionStart = Math.Min(caret, text.Length);
            if (found.Count == 0)
                EmptySearchResult(this, EventArgs.Empty);
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            // A negative index or an item that is not a holder keeps the height set by the base
            // call.
            if (e.Index < 0 || !(Items[e.Index] is OrganizationHolder holder))
                return;
            // Outside TwoLine, the title width is divided by the drop-down width less 8 (at least
            // 1, so never by zero), and one line is added for the INN-KPP. For example, 450 px
            // over a width of 208 gives 2.25, so 3 lines plus 1 makes 4. The minimum is 2.
            var lines = PaintMode == OrganizationComboBoxPaintMode.TwoLine
                            ? 2
                            : Math.Max(2, (int)Math.Ceiling(e.Graphics.MeasureString(holder.Title ?? string.Empty, Font).Width / Math.Max(DropDownWidth - 8, 1)) + 1);
            // The extra 4 px matches the 2 px margins above and below that OnDrawItem uses.
            e.ItemHeight = lines * Font.Height + 4;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && Items[e.Index] is OrganizationHolder holder)
            {
                var selected = (e.State & DrawItemState.Selected) != 0;
                var titleColor = selected ? SystemColors.HighlightText : SystemColors.ControlText;
                var detailsColor = selected ? SystemColors.HighlightText : SystemColors.GrayText;
                // The title box leaves one line at the bottom for the INN-KPP. A longer title
                // wraps and ends in an ellipsis.
                var bounds = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, e.Bounds.Width - 4, e.Bounds.Height - Font.Height - 4);
                TextRenderer.DrawText(e.Graphics, holder.Title, Font, bounds, titleColor, TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
                TextRenderer.DrawText(e.Graphics, holder.InnKpp, Font, new Point(e.Bounds.X + 12, e.Bounds.Bottom - Font.Height - 2), detailsColor);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }

        /// <summary>
        /// EndUpdate sits in finally, so redrawing resumes even if adding the items throws.
        /// </summary>
        private void ShowHolders(IEnumerable<OrganizationHolder> shown)
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                Items.AddRange(shown.Cast<object>().ToArray());
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Stays empty until SetOrganizationsList runs, so typing before then shows nothing and
        /// raises EmptySearchResult.
        /// </summary>
        private List<OrganizationHolder> holders = new List<OrganizationHolder>();
    }
}
