/*
 * Builds a modal Windows Forms dialog in which the user picks one organization from a two-level
 * tree. The constructor first creates the controls, then fills the tree with one top-level node
 * per account and, under it, one child node per organization returned by the caller's
 * getOrganizations function. Child node captions and selection results come from OrganizationItem,
 * which adds the getOrgValue text to the title. The caller shows the dialog and, after it closes,
 * reads the choice through FindSelectedOrganization.
 */
namespace TelnoVik.LIT.ReportsSender.Views.Search
{
	/// <summary>
	/// Содержит элементы списка организаций
	/// </summary>
	/// <typeparam name="TOrg">Тип организаций</typeparam>
	public class OrganizationSelectionDialog<TOrg> : System.Windows.Forms.Form 
        where TOrg : TelnoVik.LIT.KELite.Core.Data.Subjects.IOrganization
	{
		#region controls

		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;

		#endregion

		#region public API

		/// <summary>
		/// Создает экземпляр класса
		/// </summary>
		/// <param name="accounts">Принимаемые учетные записи</param>
		/// <param name="getOrganizations">Функция, получающая из учетной записи ее организации</param>
		/// <param name="getOrgValue">Функция, получающая значение, отображаемое в списке</param>
		public OrganizationSelectionDialog(
            System.Collections.Generic.IEnumerable<TelnoVik.LIT.KELite.Core.Data.IAccount> accounts, 
            System.Func<TelnoVik.LIT.KELite.Core.Data.IAccount, 
            TelnoVik.LIT.KELite.Core.Data.IOrganizationsAccessor<TOrg>> getOrganizations, 
            System.Func<TOrg, string> getOrgValue)
		{
			// The controls must exist before InitList runs, because InitList writes straight into
			// treeView.
			InitializeComponent();
			InitList(accounts, getOrganizations, getOrgValue);
		}

		/// <summary>
		/// Найти выбранную организацию
		/// </summary>
		/// <returns>Выбранная организация или null, если ничего не найдено</returns>
		[JetBrains.Annotations.CanBeNull]
		public OrganizationItem<TOrg> FindSelectedOrganization()
		{
			// With nothing selected there is no node whose Tag could be read.
			if (treeView.SelectedNode == null)
				return null;
			// Account nodes carry the account in Tag, so the "as" cast gives null for them; only
			// organization nodes produce a result.
			return treeView.SelectedNode.Tag as OrganizationItem<TOrg>;
		}

		#endregion

		#region private methods

        private void InitList(
            System.Collections.Generic.IEnumerable<TelnoVik.LIT.KELite.Core.Data.IAccount> accounts, 
            System.Func<TelnoVik.LIT.KELite.Core.Data.IAccount, 
            TelnoVik.LIT.KELite.Core.Data.IOrganizationsAccessor<TOrg>> getOrganizations, 
            System.Func<TOrg, string> getOrgValue)
		{
			// Clearing first keeps the tree limited to the accounts passed in this call.
			treeView.Nodes.Clear();
			// The foreach casts each IAccount to the concrete Account class, so an element of any
			// other type throws InvalidCastException here.
			foreach (TelnoVik.LIT.KELite.Core.Data.Account account in accounts)
			{
                System.Windows.Forms.TreeNode accTreeNode = new System.Windows.Forms.TreeNode(account.Title);
				accTreeNode.Tag = account;
				// An account with no organizations still gets its node, just without children.
				foreach (TOrg organization in getOrganizations(account))
				{
					OrganizationItem<TOrg> org = new OrganizationItem<TOrg>(organization, getOrgValue);
                    System.Windows.Forms.TreeNode orgTreeNode = new System.Windows.Forms.TreeNode(org.Title);
					orgTreeNode.Tag = org;
					accTreeNode.Nodes.Add(orgTreeNode);
				}

				treeView.Nodes.Add(accTreeNode);
			}

			// Expanding after all nodes exist makes every organization visible at once.
			treeView.ExpandAll();
		}

		#endregion

		#region event handlers

        private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// OK is enabled only while an organization node, not an account node, is selected.
			buttonOK.Enabled = (FindSelectedOrganization() != null);
		}

		/// <summary>
		/// Double-clicking any node, including an account node, closes the dialog with OK, so the
		/// caller still has to handle a null from FindSelectedOrganization.
		/// </summary>
		private void treeView_DoubleClick(object sender, System.EventArgs e)
		{
            DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.treeView = new System.Windows.Forms.TreeView();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView.Location = new System.Drawing.Point(8, 8);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(392, 240);
            this.treeView.TabIndex = 0;
            this.treeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(320, 260);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 24);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Отмена";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(232, 260);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 24);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            // 
            // OrganizationSelectionDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(408, 294);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.treeView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(192, 200);
            this.Name = "OrganizationSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Выбор организации";
            this.ResumeLayout(false);

        }

		#endregion

	}
}
