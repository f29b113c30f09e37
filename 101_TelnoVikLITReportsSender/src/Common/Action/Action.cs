/*
 * Defines a command that can be bound to several WinForms components at once and keeps them all
 * showing its current state. SetControlComponents binds each component through the adapter that
 * ActionManager finds for its type. Changing Enabled, Text, ShortText, Visible, ToolTip or the hot
 * key calls Update, which pushes the new state to every bound component. When a matching hot key
 * is pressed in a control registered with SetHotKey, Execute runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.DBSizeState;

namespace TelnoVik.LIT.ReportsSender.Common.Action
{
    public abstract class Action : ActionBase, IEnumerable
    {
        /// <summary>
        /// extedsDB and embargoDetector never change after construction. The detector is read only
        /// when extedsDB is true, because the Enabled getter checks extedsDB first.
        /// </summary>
        protected Action(string text, bool extedsDB, IEmbargoDetector embargoDetector)
        {
            this.text = text;
            this.extedsDB = extedsDB;
            this.embargoDetector = embargoDetector;
        }

        public IEnumerator GetEnumerator()
        {
            return componentsAdapters.Keys.GetEnumerator();
        }

        /// <summary>
        /// Replaces the whole binding set. Old components are unbound first, a component passed
        /// twice is bound once, and a component with no registered adapter is skipped. Enabled
        /// becomes true whenever any component is passed, even if none got an adapter, which
        /// overrides an earlier Enabled = false.
        /// </summary>
        public void SetControlComponents(params Component[] components)
        {
            Enabled = components.Length != 0;
            // Loops over a copy because each unbind calls back into RemoveControlComponent, which
            // removes entries from componentsAdapters; looping over the live keys would throw.
            foreach (var component in new List<Component>(componentsAdapters.Keys))
                ActionManager.FindAdapter(component)?.UnadaptComponent(component);
            componentsAdapters.Clear();
            foreach (var component in components)
            {
                if (!componentsAdapters.ContainsKey(component))
                {
                    var adapter = ActionManager.FindAdapter(component);
                    if (adapter != null)
                    {
                        componentsAdapters.Add(component, adapter);
                        adapter.AdaptComponent(component, this);
                    }
                }
            }
        }

        /// <summary>
        /// Adds OnKeyDown to each given control's KeyDown; Update then refreshes the bound
        /// components so menu shortcuts and captions show the new key.
        /// </summary>
        public void SetHotKey(HotKey value, params Control[] controls)
        {
            foreach (var control in controls)
                control.KeyDown += OnKeyDown;
            hotKey = value;
            Update();
        }

        public void RemoveControlComponent(Component component)
        {
            if (componentsAdapters.ContainsKey(component))
            {
                componentsAdapters[component].UnadaptComponent(component);
                componentsAdapters.Remove(component);
            }
        }

        public bool Enabled
        {
            // The stored flag and the effective value differ. With enabled true, extedsDB true and
            // the detector in embargo mode, the getter returns false, and the adapters display
            // that.
            get { return enabled && !(extedsDB && embargoDetector.InEmbargoMode); }
            set
            {
                enabled = value;
                Update();
            }
        }

        /// <summary>
        /// -1 means the action has no image; the button adapters then leave the component's image
        /// as it is.
        /// </summary>
        public virtual int ImageIndex => -1;

        public override string Text
        {
            get { return text; }
            set
            {
                text = value;
                Update();
            }
        }

        public string ShortText
        {
            get { return shortText; }
            set
            {
                shortText = value;
                Update();
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Update();
            }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value;
                Update();
            }
        }

        public HotKey HotKey => hotKey;

        private void Update()
        {
            foreach (var component in componentsAdapters.Keys)
                componentsAdapters[component].UpdateComponent(component, this);
        }

        private void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // A matching key is marked handled even when the action is disabled, so the keystroke
            // is consumed without running anything.
            if (hotKey != null && hotKey.Accept(keyEventArgs))
            {
                keyEventArgs.Handled = true;
                if (Enabled)
                    Execute();
            }
        }

        private string text;

        private readonly bool extedsDB;
        private readonly IEmbargoDetector embargoDetector;
        private HotKey hotKey;
        private readonly Dictionary<Component, ActionAdapter> componentsAdapters = new Dictionary<Component, ActionAdapter>();
        private bool enabled = true;

        private string shortText = string.Empty;
        private bool visible = true;
        private string toolTip = string.Empty;
    }
}
