/*
 * Shows accounts as a vertical list inside a scrolling panel, one item control per row of a
 * single-column table layout. Each item is found by the Guid stored in its Tag. An item is hidden
 * by giving its row an absolute height of zero, and shown again by setting the row back to
 * AutoSize; its Visible property is not used. Add, UpdateAccounts and ResetFilter raise
 * ItemsListChanged. SelectItem tracks selectedItem, recolors rows and raises SelectedItemChanged.
 * After filtering, CheckSelectionVisibility moves the selection to the first visible item when the
 * current one is hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
	public class AccountListControl : UserControl
	{
		/// <summary>
		/// Highlight for the selected row; every other row gets its own ItemBackColor.
		/// </summary>
		private static readonly Color SelectedItemColor = Color.FromArgb(196, 225, 255);
		/// <summary>
		/// Null means nothing is selected; SelectItem keeps a value only when a control with that
		/// id exists.
		/// </summary>
		private Guid? selectedItem;
		private IContainer components;
		private FlickerFreePanel backPanel;
		private FlickerFreeTableLayoutPanel layoutPanel;

		/// <summary>
		/// The empty default handlers let the events be raised without a null check.
		/// </summary>
		public event EventHandler SelectedItemChanged = (a, b) => { };
		public event EventHandler ItemsListChanged = (a, b) => { };

		public AccountListControl()
		{
			InitializeComponent();
			// Removes the designer's placeholder row style so that RowStyles[i] belongs to row i,
			// which Add relies on when it uses RowStyles.Count as the next row index.
			layoutPanel.RowStyles.Clear();
		}

		public void Add(System.Collections.Generic.IEnumerable<AccountPresentation> items)
		{
			backPanel.SuspendLayout();
			layoutPanel.SuspendLayout();
			foreach (var ap in items)
			{
				var itemContol = CreateItemControl(ap);
				itemContol.Margin = new Padding(0);
				itemContol.Dock = DockStyle.Fill;
				itemContol.TabStop = true;
				// With three items already present, the new item goes into row 3 with a fresh
				// AutoSize style.
				var index = layoutPanel.RowStyles.Count;
				layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				layoutPanel.Controls.Add(itemContol, 0, index);
				itemContol.Click += (sender, args) => ItemClick(sender);
			}
			// Sorting moves controls between rows, so it runs before layout resumes.
			SortItemControls();
			layoutPanel.ResumeLayout();
			backPanel.ResumeLayout();

			ItemsListChanged(this, EventArgs.Empty);
		}

		public void Clear(bool raiseListChanged)
		{
			ClearInnerControls();
			if (raiseListChanged)
				ItemsListChanged(this, EventArgs.Empty);
			// This raises SelectedItemChanged only if something was selected.
			SelectItem(null, false);
		}

		public void UpdateAccounts(System.Collections.Generic.Dictionary<Guid, AccountPresentation> accountPresentations)
		{
			if (accountPresentations == null) return;
			backPanel.SuspendLayout();
			layoutPanel.SuspendLayout();
			foreach (var control in layoutPanel.Controls)
			{
				var itemControl = control as AccountItemControl;
				if (itemControl != null)
				{
					var id = GetControlItemId(itemControl);
					if (id.HasValue)
					{
						AccountPresentation accountPresentation;
						// A missing id leaves accountPresentation null, so that item counts 0 and
						// is hidden; an account with two filtered organizations shows with counter
						// 2.
						accountPresentations.TryGetValue(id.Value, out accountPresentation);
						var nitems = accountPresentation != null ? accountPresentation.OrganizationsFiltered.Count : 0;
						SetAccountItemControlVisibility(itemControl, nitems > 0);
						itemControl.SetCounter(nitems, nitems > 0);
					}
				}
			}
			layoutPanel.ResumeLayout();
			backPanel.ResumeLayout();

			ItemsListChanged(this, EventArgs.Empty);
			// If the filter hid the selected item, the selection moves to the first visible one,
			// or to null when none is visible.
			CheckSelectionVisibility();
		}

		public void ResetFilter()
		{
			backPanel.SuspendLayout();
			layoutPanel.SuspendLayout();
			foreach (var control in layoutPanel.Controls)
			{
				var itemControl = control as AccountItemControl;
				if (itemControl != null)
				{
					SetAccountItemControlVisibility(itemControl, true);
					itemControl.SetCounter(0, false);
				}
			}
			layoutPanel.ResumeLayout();
			backPanel.ResumeLayout();
			ItemsListChanged(this, EventArgs.Empty);
			CheckSelectionVisibility();
		}

		public Guid? SelectedItem
		{
			get { return selectedItem; }
		}

		public void RefreshItem(AccountPresentation account)
		{
			// This only rebinds an existing control and never adds a missing one.
			var itemControl = FindItemControl(account.Id);
			if (itemControl != null)
				RefreshItemControl(itemControl, account);
		}

		public bool SelectedItemIsVisible
		{
			get
			{
				return selectedItem.HasValue && IsItemControlVisible(FindItemControl(selectedItem));
			}
		}

		public void SelectItem(Guid? item, bool focusSelectedItem = false)
		{
			var changed = false;
			AccountItemControl selectedItemControl = null;
			// Selecting the current id again does nothing and raises no event.
			if (item != selectedItem)
			{
				changed = true;
				foreach (var control in layoutPanel.Controls)
				{
					var itemControl = control as AccountItemControl;
					if (itemControl != null)
					{
						if (Equals(GetControlItemId(itemControl), item))
						{
							itemControl.BackColor = SelectedItemColor;
							selectedItemControl = itemControl;
						}
						else
							itemControl.BackColor = itemControl.ItemBackColor;
					}
				}
				// An id with no matching control clears the selection, and the event still fires.
				selectedItem = selectedItemControl == null ? null : item;
				if (focusSelectedItem)
					SetItemFocused(selectedItemControl);
			}
			if (changed)
				SelectedItemChanged(this, EventArgs.Empty);
		}

		public void SelectFirstVisibleItem(bool focusSelectedItem = false)
		{
			SelectItem(GetVisibleItems().FirstOrDefault(), focusSelectedItem);
		}

		public void SortItemControls()
		{
			// Orders by DisabledItem, then by display name.
			var controls = layoutPanel.Controls.Cast<AccountItemControl>()
				.OrderBy(c => c.DisabledItem)
				.ThenBy(c => c.AccountDisplayName).ToList();
			// Visibility is read from each control's current row before the rows are reassigned,
			// then reapplied to the control's new row.
			var visible = controls.Select(c => IsItemControlVisible(c)).ToList();
			layoutPanel.Controls.Clear();
			for (var i = 0; i < controls.Count; i++)
			{
				// TabIndex starts at 1 so that tab order follows the sorted order.
				controls[i].TabIndex = i + 1;
				layoutPanel.Controls.Add(controls[i], 0, i);
				SetAccountItemControlVisibility(controls[i], visible[i]);
			}
		}

		public int ListHeight
		{
			get { return layoutPanel.Height; }
		}

		private void CheckSelectionVisibility()
		{
			if (!SelectedItemIsVisible)
				SelectFirstVisibleItem();
		}

		private void SetAccountItemControlVisibility(AccountItemControl itemControl, bool show)
		{
			// GetRow gives -1 for a control outside the panel, which leaves nothing to change.
			var index = layoutPanel.GetRow(itemControl);
			if (index >= 0)
			{
				var rowStyle = layoutPanel.RowStyles[index];
				if (show)
					rowStyle.SizeType = SizeType.AutoSize;
				else
				{
					rowStyle.SizeType = SizeType.Absolute;
					rowStyle.Height = 0;
				}
			}
		}

		private void ItemClick(object sender)
		{
			var control = sender as AccountItemControl;
			if (control != null)
				SelectItem((Guid)control.Tag, true);
		}

		private void SetItemFocused(AccountItemControl itemcontrol)
		{
			// Focuses the list first and then the item; with null, only the list gets focus.
			Focus();
			if (itemcontrol != null)
				itemcontrol.Focus();
		}

		private System.Collections.Generic.List<Guid> GetVisibleItems()
		{
			var accountItems = new System.Collections.Generic.List<Guid>();
			foreach (Control itemControl in layoutPanel.Controls)
			{
				if (IsItemControlVisible(itemControl as AccountItemControl))
					accountItems.Add((Guid)itemControl.Tag);
			}
			return accountItems;
		}

		private bool IsItemControlVisible(AccountItemControl itemControl)
		{
			// A null returns false, so GetVisibleItems skips controls that are not account items.
			if (itemControl == null) return false;
			return layoutPanel.GetRow(itemControl) >= 0 && layoutPanel.RowStyles[layoutPanel.GetRow(itemControl)].SizeType != SizeType.Absolute;
		}

		private AccountItemControl FindItemControl(Guid? item)
		{
			if (item.HasValue)
			{
				foreach (var control in layoutPanel.Controls)
				{
					var itemControl = control as AccountItemControl;
					if (itemControl != null && Equals(itemControl.Tag, item))
						return itemControl;
				}
			}
			return null;
		}

		private Guid? GetControlItemId(AccountItemControl itemcontrol)
		{
			// A Tag that is not a Guid yields null.
			return itemcontrol == null ? null : itemcontrol.Tag as Guid?;
		}

		private AccountItemControl CreateItemControl(AccountPresentation accountPresentation)
		{
			var itemControl = new AccountItemControl();
			RefreshItemControl(itemControl, accountPresentation);
			return itemControl;
		}

		private void RefreshItemControl(AccountItemControl itemControl, AccountPresentation accountPresentation)
		{
			// The Tag is the id link used by every lookup in this class.
			itemControl.Tag = accountPresentation.Id;
			itemControl.Bind(accountPresentation);
			// Keeps the highlight when the selected account is rebound.
			if (Equals(accountPresentation.Id, selectedItem))
				itemControl.BackColor = SelectedItemColor;
		}

		private void ClearInnerControls()
		{
			// Controls and row styles are cleared together so row indexes stay aligned;
			// selectedItem is left for Clear to reset.
			layoutPanel.Controls.Clear();
			layoutPanel.RowStyles.Clear();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			backPanel = new FlickerFreePanel();
			layoutPanel = new FlickerFreeTableLayoutPanel();
			backPanel.SuspendLayout();
			SuspendLayout();
			// 
			// backPanel
			// 
			backPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			backPanel.AutoScroll = true;
			backPanel.BackColor = Color.Transparent;
			backPanel.Controls.Add(layoutPanel);
			backPanel.Location = new Point(0, 0);
			backPanel.Margin = new Padding(0);
			backPanel.Name = "backPanel";
			backPanel.Size = new Size(300, 400);
			backPanel.TabIndex = 0;
			// 
			// layoutPanel
			// 
			layoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			layoutPanel.AutoSize = true;
			layoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			layoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			layoutPanel.ColumnCount = 1;
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			layoutPanel.Location = new Point(0, 0);
			layoutPanel.Margin = new Padding(0);
			layoutPanel.Name = "layoutPanel";
			layoutPanel.RowCount = 1;
			layoutPanel.RowStyles.Add(new RowStyle());
			layoutPanel.Size = new Size(300, 0);
			layoutPanel.TabIndex = 0;
			// 
			// AccountListControl
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoScroll = true;
			Controls.Add(backPanel);
			Name = "AccountListControl";
			Size = new Size(300, 400);
			backPanel.ResumeLayout(false);
			backPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
