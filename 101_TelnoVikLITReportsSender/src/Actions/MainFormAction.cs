/*
 * Base class for main-form actions whose state depends on the open panel's DCType and the
 * documents in view. UpdateState combines a DC type check with overridable hooks to set Enabled,
 * Visible, Text and ToolTip, and subclasses override the hooks to narrow them. An optional list of
 * DC types limits the panels where the action applies; a null or empty list means every panel.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public abstract class MainFormAction : ReportsSender.Common.Action.Action
    {
        protected MainFormAction(
            [NotNull] string text, [NotNull] string toolTip, bool extedsDB, IEmbargoDetector embargoDetector,
            [CanBeNull] params DCType[] dcTypes) : base(text, extedsDB, embargoDetector)
        {
            this.dcTypes = dcTypes;
            ToolTip = toolTip;
        }

        /// <summary>
        /// Chains to the first constructor and then sets ShortText on top of it.
        /// </summary>
        protected MainFormAction(
            [NotNull] string text, [NotNull] string shortText, [NotNull] string toolTip, bool extedsDB, IEmbargoDetector embargoDetector,
            [CanBeNull] params DCType[] dcType) : this(text, toolTip, extedsDB, embargoDetector, dcType)
        {
            ShortText = shortText;
        }

        /// <summary>
        /// Both Enabled and Visible need the DC type check to pass, so an action for another panel
        /// type is hidden and disabled whatever the descriptors say. Text and ToolTip are refreshed
        /// from the hooks, which here just return the current values.
        /// </summary>
        public virtual void UpdateState([NotNull] DCType panelDCType, [NotNull] IList<IDCViewDescriptor> descriptors)
        {
            var enableByDc = EnabledByDCType(panelDCType);
            Enabled = enableByDc && IsEnabled(descriptors);
            Visible = enableByDc && IsVisible();
            Text = GetText(descriptors);
            ToolTip = GetToolTipText(descriptors);
        }

        /// <summary>
        /// Does nothing here; subclasses override it to refresh state when no panel type or
        /// descriptors are given.
        /// </summary>
        public virtual void UpdateState()
        {
        }

        protected virtual bool IsEnabled([NotNull] IList<IDCViewDescriptor> descriptors)
        {
            return true;
        }

        [Pure]
        protected virtual bool IsVisible()
        {
            return true;
        }

        [Pure]
        protected virtual string GetText(IList<IDCViewDescriptor> descriptors)
        {
            return Text;
        }

        [Pure]
        protected virtual string GetToolTipText(IList<IDCViewDescriptor> descriptors)
        {
            return ToolTip;
        }

        [Pure]
        protected static bool IsEnabled([NotNull] IList<IDCViewDescriptor> dcs, [NotNull] System.Predicate<IDCViewDescriptor> predicate)
        {
            // An empty list gives false, so actions using this helper are disabled with nothing
            // selected. For example, three descriptors where one fails the predicate also give
            // false.
            return dcs.Count > 0 && dcs.All(dc => predicate(dc));
        }

        [Pure]
        internal bool EnabledByDCType(DCType panelDCType)
        {
            // For example, with dcTypes {Docflow, ExternalServiceDocflow}, any other panel type
            // gives false, while an action built with no types passes for every panel.
            return dcTypes == null || dcTypes.Length == 0 || dcTypes.Contains(panelDCType);
        }

        [CanBeNull]
        private readonly DCType[] dcTypes;
    }
}
