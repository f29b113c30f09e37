/*
 * Connects actions to concrete WinForms component types. The base class keeps a map from each
 * component to its action and turns a component's click into that action's Execute. Subclasses for
 * MenuItem, ToolStripMenuItem, Button and ToolBarButton copy the action's state onto the control
 * and attach or detach their click handler. ActionManager creates one instance per subclass, so a
 * single adapter serves every component of its type across all actions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Common.Action
{
    public abstract class ActionAdapter
    {
        /// <summary>
        /// componentType is the key ActionManager registers this adapter under in its lookup.
        /// </summary>
        protected ActionAdapter(Type componentType)
        {
            this.componentType = componentType;
        }

        /// <summary>
        /// Unbinds first so that rebinding a component to another action does not fail on a
        /// duplicate key, and the old action forgets it. UnadaptComponent is virtual, so a subclass
        /// detaches its click handler here before attaching it again, which leaves exactly one
        /// handler after repeated adapts.
        /// </summary>
        public virtual void AdaptComponent(Component component, Action action)
        {
            UnadaptComponent(component);
            components.Add(component, action);
            UpdateComponent(component, action);
        }

        /// <summary>
        /// The entry is removed before calling action.RemoveControlComponent, which calls back
        /// here; the callback then finds no entry and stops.
        /// </summary>
        public virtual void UnadaptComponent(Component component)
        {
            if (components.ContainsKey(component))
            {
                var action = components[component];
                components.Remove(component);
                action.RemoveControlComponent(component);
            }
        }

        public Type ComponentType => componentType;

        public abstract void UpdateComponent(Component component, Action action);

        /// <summary>
        /// Clicks from components that are no longer bound are ignored.
        /// </summary>
        protected void OnComponentExecute(Component component)
        {
            if (components.ContainsKey(component))
                components[component].Execute();
        }

        private readonly Type componentType;
        private readonly Dictionary<Component, Action> components = new Dictionary<Component, Action>();
    }

    public class MenuItemActionAdapter : ActionAdapter
    {
        public MenuItemActionAdapter()
            : base(typeof(MenuItem))
        {
        }

        public override void AdaptComponent(Component component, Action action)
        {
            base.AdaptComponent(component, action);
            ((MenuItem)component).Click += MenuItemClick;
        }

        public override void UnadaptComponent(Component component)
        {
            base.UnadaptComponent(component);
            ((MenuItem)component).Click -= MenuItemClick;
        }

        /// <summary>
        /// The shortcut is set only when a hot key exists, and ToShortcut throws for combinations
        /// that have no Shortcut equivalent. A "-" caption marks a separator item and is never
        /// overwritten.
        /// </summary>
        public override void UpdateComponent(Component component, Action action)
        {
            var menuItem = (MenuItem)component;
            menuItem.Enabled = action.Enabled;
            var hotKey = action.HotKey;
            if (hotKey != null)
                menuItem.Shortcut = hotKey.ToShortcut();
            if (menuItem.Text != "-" && menuItem.Text != action.Text)
                menuItem.Text = action.Text;
            menuItem.Visible = action.Visible;
        }

        private void MenuItemClick(object sender, EventArgs eventArgs)
        {
            OnComponentExecute((Component)sender);
        }
    }

    public class ToolStripMenuItemActionAdapter : ActionAdapter
    {
        public ToolStripMenuItemActionAdapter()
            : base(typeof(ToolStripMenuItem))
        {
        }

        public override void AdaptComponent(Component component, Action action)
        {
            base.AdaptComponent(component, action);
            ((ToolStripMenuItem)component).Click += MenuItemClick;
        }

        public override void UnadaptComponent(Component component)
        {
            base.UnadaptComponent(component);
            ((ToolStripMenuItem)component).Click -= MenuItemClick;
        }

        public override void UpdateComponent(Component component, Action action)
        {
            var menuItem = (ToolStripMenuItem)component;
            menuItem.Enabled = action.Enabled;
            // Shows the key in the caption, for example "Open   (Ctrl+O)", through
            // HotKey.ToString. ShortcutKeys is not set, so the key itself is handled only through
            // SetHotKey.
            menuItem.Text = action.HotKey != null ? $"{action.Text}   ({action.HotKey})" : action.Text;
            menuItem.ToolTipText = action.ToolTip;
            menuItem.Visible = action.Visible;
        }

        private void MenuItemClick(object sender, EventArgs eventArgs)
        {
            OnComponentExecute((Component)sender);
        }
    }

    public class ButtonActionAdapter : ActionAdapter
    {
        public ButtonActionAdapter()
            : base(typeof(Button))
        {
        }

        public override void AdaptComponent(Component component, Action action)
        {
            base.AdaptComponent(component, action);
            ((Button)component).Click += ButtonClick;
        }

        public override void UnadaptComponent(Component component)
        {
            base.UnadaptComponent(component);
            ((Button)component).Click -= ButtonClick;
        }

        public override void UpdateComponent(Component component, Action action)
        {
            var button = (Button)component;
            button.Enabled = action.Enabled;
            if (-1 != action.ImageIndex)
                button.ImageIndex = action.ImageIndex;
            // A non-empty ShortText takes precedence over Text, and the image index changes only
            // when the action supplies one.
            button.Text = action.ShortText != string.Empty ? action.ShortText : action.Text;
            button.Visible = action.Visible;
        }

        private void ButtonClick(object sender, EventArgs eventArgs)
        {
            OnComponentExecute((Component)sender);
        }
    }

    public class ToolBarButtonActionAdapter : ActionAdapter
    {
        public ToolBarButtonActionAdapter()
            : base(typeof(ToolBarButton))
        {
        }

        public override void AdaptComponent(Component component, Action action)
        {
            base.AdaptComponent(component, action);
            var button = (ToolBarButton)component;
            // A ToolBar raises ButtonClick on the parent rather than on the button, so the handler
            // is attached once per toolbar. For two buttons on one toolbar, the first adapt sees a
            // count of 0 and subscribes, and the second sees 1 and skips. The check runs before
            // the Add so that it counts only other buttons.
            if (adaptedButtons.Count(b => b.Key.Parent == button.Parent) == 0)
                button.Parent.ButtonClick += ToolBarClick;
            adaptedButtons.Add(button, true);
        }

        public override void UnadaptComponent(Component component)
        {
            base.UnadaptComponent(component);
            var button = (ToolBarButton)component;
            adaptedButtons.Remove(button);
            // The button is removed before counting, so the handler is detached only when the last
            // adapted button on that toolbar goes.
            if (adaptedButtons.Count(b => b.Key.Parent == button.Parent) == 0)
                button.Parent.ButtonClick -= ToolBarClick;
        }

        public override void UpdateComponent(Component component, Action action)
        {
            var button = (ToolBarButton)component;
            button.Enabled = action.Enabled;
            if (action.ImageIndex != -1)
                button.ImageIndex = action.ImageIndex;
            button.Text = action.ShortText != string.Empty ? action.ShortText : action.Text;
            button.Visible = action.Visible;
            button.ToolTipText = action.ToolTip;
        }

        private void ToolBarClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Other buttons on the same toolbar may not be bound to any action, so only adapted
            // buttons are forwarded.
            if (adaptedButtons.ContainsKey(e.Button))
                OnComponentExecute(e.Button);
        }

        /// <summary>
        /// Used as a set: values are always true and are never read.
        /// </summary>
        [NotNull]
        private readonly Dictionary<ToolBarButton, bool> adaptedButtons = new Dictionary<ToolBarButton, bool>();
    }
}
