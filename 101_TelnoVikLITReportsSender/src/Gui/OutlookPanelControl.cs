/*
 * Outlook-style switcher: a strip of toggle buttons docked at the bottom chooses which of several
 * content controls fills the area above it. Each OutlookPanel pairs a caption with a control that
 * implements IDataProviderControl and is wrapped in a PanelItem that owns its button. AddPanel
 * registers a panel and rebuilds both containers. Selection can come from code, a click or a drag
 * held over a button; it always goes through SelectPanelInternal, which shows one control, hides
 * the rest and raises PanelSelected with the shown control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Gui
{
	public class OutlookPanelControl : UserControl
	{
		private ImageList imageList;
		private IContainer components;
		private Panel panelButtons;
		private Panel panelControl;
		private PanelItem selectedPanel;
		private const int buttonHeight = 30;
		/// <summary>
		/// Kept in add order, which fixes both the button positions and which panel is selected
		/// first.
		/// </summary>
		private readonly List<PanelItem> panels = new List<PanelItem>();

		public OutlookPanelControl()
		{
			InitializeComponent();
		}

		public delegate void PanelSelectedDelegate(IDataProviderControl providerControl);

		public event PanelSelectedDelegate PanelSelected;

		public void AddPanel(OutlookPanel outlookPanel)
		{
			// The item is built before the duplicate check because its button's Y position comes
			// from the count before this item joins the list. On a duplicate it throws and the
			// item is never added.
			var panelItem = new PanelItem(outlookPanel, this);
			// Panels match by reference, so a different OutlookPanel with the same text and
			// control does not count as a duplicate.
			if(FindPanel(outlookPanel) != null)
			{
				throw new ArgumentException("Указанная панель уже сущеcтвует в списке панелей.", "outlookPanel");
			}
			panels.Add(panelItem);
			RebuildPanels();
			// The first panel added becomes selected and raises PanelSelected; later ones start
			// hidden with their buttons unchecked.
			if(panels.Count == 1)
				SelectPanelInternal(panelItem);
			else
				panelItem.DeSelect();
		}

		public void SelectPanel(OutlookPanel outlookPanel)
		{
			var panelItem = FindPanel(outlookPanel);
			// A panel that was never added is ignored.
			if(panelItem != null)
			{
				SelectPanelInternal(panelItem);
			}
		}

		public void UpdateText(OutlookPanel outlookPanel, string text)
		{
			PanelItem panelItem = FindPanel(outlookPanel);
			if(panelItem != null)
			{
				panelItem.UpdateText(text);
			}
		}

		public void Init([NotNull] ISynchronizationContext synchronizationContext)
		{
			// Passes the same context to each panel's control in add order; panels added later are
			// not covered by this call.
			foreach (var panel in panels)
			{
				panel.Panel.Init(synchronizationContext);
			}
		}

		public OutlookPanel SelectedPanel
		{
			// Needs at least one panel, because selectedPanel is only set in SelectPanelInternal,
			// which AddPanel first reaches.
			get { return selectedPanel.Panel; }
		}

		public class OutlookPanel
		{
			[NotNull]
			public readonly string Text;
			[NotNull]
			public readonly Control Control;
			readonly DCType dcType;

			public OutlookPanel(DCType dcType, [NotNull] string text, [NotNull] Control control)
			{
				// This check is what makes the IDataProviderControl casts in Init and
				// SelectPanelInternal succeed.
				if (!(control is IDataProviderControl))
					throw new ArgumentException("Аргумент control должен реализовывать интерфейс IDataProviderControl", "control");
				this.dcType = dcType;
				Text = text;
				Control = control;
			}

			public void Init([NotNull] ISynchronizationContext synchronizationContext)
			{
				((IDataProviderControl) Control).Init(synchronizationContext);
			}

			public virtual DCType DCType { get { return dcType; } }
		}

		private PanelItem FindPanel(OutlookPanel outlookPanel)
		{
            return panels.Find(item => item.Panel == outlookPanel);
		}

		private void SelectPanelInternal(PanelItem panelItem)
		{
			// Runs even when the item is already selected, so clicking the checked button raises
			// PanelSelected again.
			panelItem.Select();
			foreach (PanelItem otherPanelItem in panels)
			{
				if (otherPanelItem != panelItem)
					otherPanelItem.DeSelect();
			}
			selectedPanel = panelItem;
			FireOutlookPanelSelected((IDataProviderControl) panelItem.Panel.Control);
		}

		private class PanelItem
		{
			public PanelItem(OutlookPanel panel, OutlookPanelControl outlookPanelControl)
			{
				this.panel = panel;
				this.outlookPanelControl = outlookPanelControl;
				InitializeButton();
			}

			public void Select()
			{
				button.Checked = true;
				button.BackColor = selectedColor;
                panel.Control.Visible = true;
			}

			public void DeSelect()
			{
				button.Checked = false;
				button.BackColor = deSelectedColor;
                panel.Control.Visible = false;
			}

			public void PlaceControls()
			{
				Panel buttonsPanel = outlookPanelControl.panelButtons;
				// The containment checks stop a repeated call from adding the same button or
				// control twice.
				if (!buttonsPanel.Contains(button))
				{
					buttonsPanel.Controls.Add(button);
				}
				Control control = panel.Control;
                control.Dock = DockStyle.Fill;
				Panel panelControl = outlookPanelControl.panelControl;
				if (!panelControl.Controls.Contains(control))
				{
					panelControl.Controls.Add(control);
				}
			}

			public void UpdateText(string text)
			{
				button.Text = text;
			}

			private void OnButtonClick(object sender, EventArgs e)
			{
				outlookPanelControl.SelectPanelInternal(this);
			}

			private void InitializeButton()
			{
				// Buttons sit 30 pixels apart starting at 4: the first at Y=4, the third at Y=64.
				int locationY = outlookPanelControl.panels.Count * buttonHeight + 4;
				button = new AdvCheckBox()
				{
					Appearance = Appearance.Button,
					AllowDrop = true,
					Text = panel.Text,
					Tag = this,
					TextAlign = ContentAlignment.MiddleCenter,
					Location = new Point(0, locationY),
					Size = new Size(outlookPanelControl.panelButtons.Width, buttonHeight),
					Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right),
					FlatStyle = FlatStyle.Popup,
					Cursor = Cursors.Hand,
				};
				// Every click selects this item's panel, including clicks raised by the drag
				// timer.
				button.Click += OnButtonClick;
			}

			public OutlookPanel Panel { get { return panel; } }

			private CheckBox button;
			private readonly OutlookPanel panel;
			private readonly OutlookPanelControl outlookPanelControl;

			private static readonly Color selectedColor = Color.LightBlue;
			private static readonly Color deSelectedColor = SystemColors.Control;

			/// <summary>
			/// Toggle button that selects itself when a drag hovers over it. DragEnter highlights
			/// the button and starts a one-second timer, and DragLeave stops the timer and removes
			/// the highlight. If the timer ticks, it raises a Click, which selects the panel.
			/// </summary>
			private class AdvCheckBox : CheckBox
			{
				public AdvCheckBox()
				{
					clickTimer = new Timer { Interval = 1000 };
					clickTimer.Tick += clickTimer_Tick;
					DragEnter += button_DragEnter;
					DragLeave += button_DragLeave;
				}

				void clickTimer_Tick(object sender, EventArgs e)
				{
					// Disabling the timer first makes it fire once per drag entry.
					clickTimer.Enabled = false;
					InvokeOnClick(this, EventArgs.Empty);
				}

				void button_DragLeave(object sender, EventArgs e)
				{
					clickTimer.Enabled = false;
					// After a timer click, Select has already set the selected colour, so that
					// colour is kept rather than the one saved on entry.
					if (BackColor == illuminationColor)
						BackColor = previousColor;
				}

				void button_DragEnter(object sender, DragEventArgs e)
				{
					clickTimer.Enabled = true;
					previousColor = BackColor;
					BackColor = illuminationColor;
				}

				private Color previousColor;
				private readonly Timer clickTimer;
				private readonly Color illuminationColor = Color.LightCyan;
			}
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			panelButtons = new System.Windows.Forms.Panel();
			imageList = new System.Windows.Forms.ImageList(components);
			panelControl = new System.Windows.Forms.Panel();
			SuspendLayout();
			// 
			// panelButtons
			// 
			panelButtons.BackColor = System.Drawing.SystemColors.Control;
			panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			panelButtons.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
			panelButtons.Location = new System.Drawing.Point(0, 211);
			panelButtons.Name = "panelButtons";
			panelButtons.Size = new System.Drawing.Size(217, 125);
			panelButtons.TabIndex = 0;
			// 
			// imageList
			// 
			imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			imageList.ImageSize = new System.Drawing.Size(16, 16);
			imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panelControl
			// 
			panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
			panelControl.Location = new System.Drawing.Point(0, 0);
			panelControl.Name = "panelControl";
			panelControl.Size = new System.Drawing.Size(217, 211);
			panelControl.TabIndex = 2;
		    panelControl.AutoSize = true;
            panelControl.AutoScrollMinSize = new Size(0, 390);
			// 
			// OutlookPanelControl
			// 
			Controls.Add(panelControl);
			Controls.Add(panelButtons);
			Name = "OutlookPanelControl";
			Size = new System.Drawing.Size(217, 336);
			ResumeLayout(false);
		}

		#endregion

		private void RebuildPanels()
		{
			panelButtons.Controls.Clear();
			panelControl.Controls.Clear();
			// Thirty pixels per button plus a 3-pixel margin: three panels give a 93-pixel strip.
			panelButtons.Height = panels.Count * buttonHeight + 3;
			foreach (var panelItem in panels)
			{
				panelItem.PlaceControls();
			}
		}

		private void FireOutlookPanelSelected(IDataProviderControl providerControl)
		{
			// With no subscribers, selection only changes which control is visible.
			if (PanelSelected != null)
				PanelSelected(providerControl);
		}
	}
}
