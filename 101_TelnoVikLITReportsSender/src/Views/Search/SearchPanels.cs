/*
 * Wraps the search views of one kind of docflow as an ISearchPanel page. SimpleSearchPanel holds
 * one standard view. CompositeSearchPanel stacks a standard view and an advanced view in the same
 * area, with a link docked at the bottom that toggles between them. Initialize hands the same
 * provider and synchronization context to every view it holds. Activate goes only to the view that
 * is visible at the time.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Views.Search.Advanced;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    /// <summary>The search page of a kind of docflow that has one search view.</summary>
    internal class SimpleSearchPanel : UserControl, ISearchPanel
    {
        public SimpleSearchPanel([NotNull] SearchViewStandart searchView)
        {
            // The view is docked to fill the panel, so it takes the whole page.
            this.searchView = searchView ?? throw new ArgumentNullException(nameof(searchView));
            searchView.Dock = DockStyle.Fill;
            Controls.Add(searchView);
        }

        public UserControl UserControl => this;

        public void Initialize(SearchDataProvider provider, ISynchronizationContext synchronizationContext)
        {
            searchView.Initialize(provider, synchronizationContext);
        }

        public void Activate()
        {
            searchView.Activate();
        }

        private readonly SearchViewStandart searchView;
    }

    /// <summary>
    /// The search page of a kind of docflow with a plain search and an advanced one (conditions on any column), a link
    /// switching between them; both search into the same provider.
    /// </summary>
    internal class CompositeSearchPanel : UserControl, ISearchPanel
    {
        public CompositeSearchPanel([NotNull] SearchViewStandart standartView, [NotNull] SearchViewAdvancedBase advancedView)
        {
            this.standartView = standartView ?? throw new ArgumentNullException(nameof(standartView));
            this.advancedView = advancedView ?? throw new ArgumentNullException(nameof(advancedView));
            // Both views fill the same area, and only one is visible at a time. The advanced view
            // starts hidden, so the page opens on the standard search.
            standartView.Dock = DockStyle.Fill;
            advancedView.Dock = DockStyle.Fill;
            advancedView.Visible = false;
            // The link names the view it switches to, not the one shown, so it starts with the
            // advanced caption.
            switchLink = new LinkLabel {Dock = DockStyle.Bottom, Text = AdvancedCaption, TextAlign = System.Drawing.ContentAlignment.MiddleRight, Height = 20};
            // The lambda reads advancedView.Visible when the link is clicked, so each click flips
            // the current mode.
            switchLink.LinkClicked += (sender, args) => ShowAdvanced(!advancedView.Visible);
            // The link is added last. WinForms docks controls from the last index to the first, so
            // the link takes its bottom strip before the fill views share what is left.
            Controls.Add(standartView);
            Controls.Add(advancedView);
            Controls.Add(switchLink);
        }

        public UserControl UserControl => this;

        public void Initialize(SearchDataProvider provider, ISynchronizationContext synchronizationContext)
        {
            standartView.Initialize(provider, synchronizationContext);
            // Both views are initialized at once, even the hidden one, so switching needs no
            // further setup.
            advancedView.Initialize(provider, synchronizationContext);
        }

        public void Activate()
        {
            // The view is chosen by its Visible flag, so ShowAdvanced has to set visibility before
            // it calls this.
            if (advancedView.Visible)
                advancedView.Activate();
            else
                standartView.Activate();
        }

        private void ShowAdvanced(bool advanced)
        {
            // Visibility changes before Activate, which reads it. For example, ShowAdvanced(true)
            // hides the standard view, sets the link to the standard caption and activates the
            // advanced view.
            advancedView.Visible = advanced;
            standartView.Visible = !advanced;
            switchLink.Text = advanced ? StandartCaption : AdvancedCaption;
            Activate();
        }

        private const string AdvancedCaption = "Расширенный поиск";
        private const string StandartCaption = "Простой поиск";
        private readonly SearchViewStandart standartView;
        private readonly SearchViewAdvancedBase advancedView;
        private readonly LinkLabel switchLink;
    }
}
