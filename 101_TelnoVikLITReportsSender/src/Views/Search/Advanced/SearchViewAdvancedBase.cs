/*
 * Base for the advanced search panel: the user picks a column filter, adds its expression to a
 * list, and runs a search that ANDs every listed expression through the SearchDataProvider.
 * Initialize must run first. It subscribes to the provider, whose ParentDataProviderChanged event
 * loads the subclass's GetFilters into the column combo box. Choosing a column swaps the active
 * filter's controls in the shared OperatorFilterContainer. dbExpressions and the list view are
 * kept in step, and each item's Tag holds the same DbExpression that is stored in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
	internal abstract class SearchViewAdvancedBase : UserControl
	{
		#region UI

		private GroupBox groupBox1;
		private Label label1;
		private ComboBox comboBoxColumn;
		private Panel panel3;
		private Button buttonClean;
		private Button buttonAdd;
		private ListView listView;
		private Button buttonRemoveSelected;
		private Button buttonSearch;
		private ColumnHeader columnHeaderColumnName;
		private ColumnHeader columnHeaderValue;

		private void InitializeComponent()
		{
			this.groupBox1 = new GroupBox();
			this.label1 = new Label();
			this.comboBoxColumn = new ComboBox();
			this.operatorFilterContainer = new OperatorFilterContainer();
			this.buttonAdd = new Button();
			this.buttonRemoveSelected = new Button();
			this.panel3 = new Panel();
			this.buttonClean = new Button();
			this.listView = new ListView();
			this.buttonSearch = new Button();
			this.columnHeaderColumnName = new ColumnHeader();
			this.columnHeaderValue = new ColumnHeader();
			this.groupBox1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.comboBoxColumn);
			this.groupBox1.Controls.Add(this.operatorFilterContainer);
			this.groupBox1.Controls.Add(this.buttonAdd);
			this.groupBox1.Controls.Add(this.buttonRemoveSelected);
			this.groupBox1.FlatStyle = FlatStyle.System;
			this.groupBox1.Location = new Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(254, 152);
			this.groupBox1.TabIndex = 21;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Условие";
			// 
			// label1
			// 
			this.label1.Location = new Point(8, 21);
			this.label1.Name = "label1";
			this.label1.Size = new Size(64, 16);
			this.label1.TabIndex = 21;
			this.label1.Text = "Параметр:";
			// 
			// comboBoxColumn
			// 
			this.comboBoxColumn.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboBoxColumn.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxColumn.Location = new Point(101, 16);
			this.comboBoxColumn.MaxDropDownItems = 20;
			this.comboBoxColumn.Name = "comboBoxColumn";
			this.comboBoxColumn.Size = new Size(145, 21);
			this.comboBoxColumn.TabIndex = 0;
			this.comboBoxColumn.SelectedIndexChanged += new EventHandler(this.comboBoxColumn_SelectedIndexChanged);
			// 
			// operatorFilterContainer
			// 
			this.operatorFilterContainer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.operatorFilterContainer.Location = new Point(8, 40);
			this.operatorFilterContainer.Name = "operatorFilterContainer";
			this.operatorFilterContainer.Size = new Size(238, 80);
			this.operatorFilterContainer.TabIndex = 1;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.buttonAdd.FlatStyle = FlatStyle.System;
			this.buttonAdd.Location = new Point(158, 120);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new Size(88, 24);
			this.buttonAdd.TabIndex = 3;
			this.buttonAdd.Text = "Добавить";
			this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemoveSelected
			// 
			this.buttonRemoveSelected.FlatStyle = FlatStyle.System;
			this.buttonRemoveSelected.Location = new Point(8, 120);
			this.buttonRemoveSelected.Name = "buttonRemoveSelected";
			this.buttonRemoveSelected.Size = new Size(136, 24);
			this.buttonRemoveSelected.TabIndex = 2;
			this.buttonRemoveSelected.Text = "Удалить выделенные";
			this.buttonRemoveSelected.Click += new EventHandler(this.buttonRemoveSelected_Click);
			// 
			// panel3
			// 
			this.panel3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panel3.Controls.Add(this.buttonClean);
			this.panel3.Controls.Add(this.listView);
			this.panel3.Controls.Add(this.buttonSearch);
			this.panel3.Location = new Point(0, 161);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(260, 148);
			this.panel3.TabIndex = 22;
			// 
			// buttonClean
			// 
			this.buttonClean.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonClean.FlatStyle = FlatStyle.System;
			this.buttonClean.Location = new Point(79, 124);
			this.buttonClean.Name = "buttonClean";
			this.buttonClean.Size = new Size(85, 24);
			this.buttonClean.TabIndex = 2;
			this.buttonClean.Text = "Очистить";
			this.buttonClean.Click += new EventHandler(this.buttonClean_Click);
			// 
			// listView
			// 
			this.listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Location = new Point(3, 8);
			this.listView.Name = "listView";
			this.listView.Size = new Size(254, 105);
			this.listView.TabIndex = 0;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = View.Details;
			this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);
			// 
			// buttonSearch
			// 
			this.buttonSearch.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonSearch.FlatStyle = FlatStyle.System;
			this.buttonSearch.Location = new Point(173, 124);
			this.buttonSearch.Name = "buttonSearch";
			this.buttonSearch.Size = new Size(85, 24);
			this.buttonSearch.TabIndex = 3;
			this.buttonSearch.Text = "Найти";
			this.buttonSearch.Click += new EventHandler(this.buttonSearch_Click);
			// 
			// columnHeaderColumnName
			// 
			this.columnHeaderColumnName.Text = "Параметр";
			this.columnHeaderColumnName.Width = 120;
			// 
			// columnHeaderValue
			// 
			this.columnHeaderValue.Text = "Ограничение";
			this.columnHeaderValue.Width = 100;
			// 
			// operatorFilterContainer
			// 
			this.operatorFilterContainer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.operatorFilterContainer.Location = new Point(8, 40);
			this.operatorFilterContainer.Name = "operatorFilterContainer";
			this.operatorFilterContainer.Size = new Size(238, 96);
			this.operatorFilterContainer.TabIndex = 1;
			// 
			// SearchViewAdvancedBase
			// 
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.groupBox1);
			this.MinimumSize = new Size(256, 250);
			this.Name = "SearchViewAdvancedBase";
			this.Size = new Size(260, 312);
			this.groupBox1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		protected SearchViewAdvancedBase()
		{
			InitializeComponent();
		}

		protected OperatorFilterContainer operatorFilterContainer;

        protected SearchDataProvider searchDataProvider;

	    [NotNull] 
		protected ISynchronizationContext synchronizationContext;
        private readonly List<DbExpressionInfo> dbExpressions = new List<DbExpressionInfo>();
		/// <summary>
		/// The last expression the user chose not to add at search time. The prompt is skipped
		/// while the current filter still yields an equal expression.
		/// </summary>
		private DbExpression uselessExpression;

		public void Initialize(SearchDataProvider anSearchDataProvider, [NotNull] ISynchronizationContext anSynchronizationContext)
		{
			synchronizationContext = anSynchronizationContext;

			new ListViewColumnMinimalWidthRestrictor(listView, 10);

			searchDataProvider = anSearchDataProvider;
			searchDataProvider.ParentDataProviderChanged += searchDataProvider_Initialized;

            searchDataProvider.Activated += searchDataProvider_Activated;

			listView.Columns.AddRange(new[] { columnHeaderColumnName, columnHeaderValue });
		}

		/// <summary>
		/// Returns focus to the column chooser and calls DeSelect on the active filter, if one is
		/// set.
		/// </summary>
		public void Activate()
		{
			comboBoxColumn.Focus();
			if(advancedFilterUiFilterSelected != null)
				advancedFilterUiFilterSelected.DeSelect();
		}

		private IAdvancedUIFilter advancedFilterUiFilterSelected;

		protected abstract List<IAdvancedUIFilter> GetFilters();

		protected virtual void Add(DbExpression dbExpression, IAdvancedUIFilter expressionFilter)
		{
			// The IsEqualToSelected flag decides, in RunSearch, whether this expression goes
			// straight into the AND or through DbExpressionAdvancedGenerator.
			var info = new DbExpressionInfo(dbExpression, expressionFilter.IsEqualToSelected, expressionFilter.GetColumnFriendlyName());
			dbExpressions.Add(info);
			// Tag keeps the expression so Remove can find the matching entries in dbExpressions.
			var item = new ListViewItem(new[] { advancedFilterUiFilterSelected.GetColumnFriendlyName(), advancedFilterUiFilterSelected.GetFilterDescription() }) { Tag = dbExpression };
			listView.Items.Add(item);
		}

		protected virtual void Remove(ICollection items)
		{
			foreach(ListViewItem item in items)
			{
				item.Remove();
				var dbExpression = (DbExpression)item.Tag;
				// RemoveAll drops every entry equal to the tagged expression, not just the first
				// one.
				dbExpressions.RemoveAll(info => info.DbExpression.Equals(dbExpression));
			}
			UpdateButtonSearchState();
		}

        protected virtual void searchDataProvider_Activated(IDCDataProvider dataProvider)
        {
        }

		/// <summary>
		/// Duplicates are found with DbExpression.Equals, so two filters that produce equal
		/// expressions count as one.
		/// </summary>
		private bool IsDbExpressionExist(DbExpression dbExpression)
		{
			return dbExpressions.Find(info => info.DbExpression.Equals(dbExpression)) != null;
		}

		private void buttonSearch_Click(object sender, EventArgs e)
		{
			var currentExpression = advancedFilterUiFilterSelected.GetDbExpression();

			// Prompts only for an expression that is neither listed nor the one declined last
			// time. Cancel aborts the search, No remembers the expression, and Yes adds it; both
			// No and Yes then search.
			if(!currentExpression.Equals(uselessExpression) && !IsDbExpressionExist(currentExpression))
			{
				var msgResult = MessageBox.Show("Текущий фильтр был изменен, но не был добавлен в список фильтров. Добавить его и выполнить поиск?",
				                                "Добавление фильтра", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
				switch (msgResult)
				{
					case DialogResult.Cancel:
						{
							return;
						}
					case DialogResult.No:
						{
							uselessExpression = currentExpression;
							break;
						}
					case DialogResult.Yes:
						{
							Add(currentExpression, advancedFilterUiFilterSelected);
							break;
						}
				}
			}
			RunSearch();
		}

		private void comboBoxColumn_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(advancedFilterUiFilterSelected != null)
				advancedFilterUiFilterSelected.RemoveControls();
			// The combo box is bound to the GetFilters list, so SelectedValue is the filter object
			// itself. The previous filter's controls are removed first, so the container holds
			// only the new filter's editors.
			advancedFilterUiFilterSelected = (IAdvancedUIFilter)comboBoxColumn.SelectedValue;
			advancedFilterUiFilterSelected.PlaceControls(comboBoxColumn.Width);
			advancedFilterUiFilterSelected.DeSelect();
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			var dbExpression = advancedFilterUiFilterSelected.GetDbExpression();
			// Rejects an expression equal to one that is already listed, leaving the list
			// unchanged.
			if(IsDbExpressionExist(dbExpression))
			{
				MessageBox.Show("Добавляемый фильтр уже содержится в списке фильтров. Пожалуйста, измените параметры фильтра.",
				                "Добавление фильтра", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			Add(dbExpression, advancedFilterUiFilterSelected);
			UpdateButtonSearchState();
		}

		private void RunSearch()
		{
			// иначе нажатие кнопки Search вызывает до трех запусков
			// (и трех конструрований форм поиска, появления Wait-ера, падений по Fatal error in GC, etc.),
			// если кроме кнопки Search сразу пользователь нажимает клавишу Return.
			// переместить строчку в начало метода buttonSearch_Click не дает эффекта -- до инвалидации кнопки
			// доходит дело при частых нажатиях клавиши.
			buttonSearch.Enabled = false;

			// Non-equality expressions enter the AND as they are. Equality-type ones are handed
			// together to DbExpressionAdvancedGenerator, and its results follow DbExpression.True.
			var otherExpressionInfos = dbExpressions.Where(info => !info.IsEqualToType);
			var equalityExpressionInfos = dbExpressions.Where(info => info.IsEqualToType);

			var list = new List<DbExpression>(otherExpressionInfos.Select(info => info.DbExpression));
			list.Add(DbExpression.True);
			list.AddRange(DbExpressionAdvancedGenerator.GetDbExpressions(equalityExpressionInfos.ToList()));
			searchDataProvider.Find(DbExpression.LogicExpression(LogicOperator.And, list.ToArray()));

			buttonSearch.Enabled = true;
		}

		private void buttonRemoveSelected_Click(object sender, EventArgs e)
		{
			Remove(listView.SelectedItems);
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateRemoveButtonState();
		}

		private void UpdateRemoveButtonState()
		{
			buttonRemoveSelected.Enabled = listView.SelectedItems.Count > 0;
		}

		private void UpdateButtonSearchState()
		{
			// Search stays disabled until at least one expression is listed.
			buttonSearch.Enabled = dbExpressions.Count > 0;
		}

		private void searchDataProvider_Initialized()
		{
			var filters = GetFilters();
			comboBoxColumn.DataSource = filters;
			// Called directly so the first filter's controls are placed right after binding.
			comboBoxColumn_SelectedIndexChanged(comboBoxColumn, EventArgs.Empty);

			UpdateButtonSearchState();
			UpdateRemoveButtonState();
		}

		private void buttonClean_Click(object sender, EventArgs e)
		{
			Remove(listView.Items);
		}
	}
}
