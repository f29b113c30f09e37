/*
 * Period picker for FSS reports: a PeriodControl whose list offers only any period, first quarter,
 * first half-year, nine months and a full year, with the period-part box hidden and the year box
 * placed beside the list.
 */
using System.Windows.Forms;

using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.FssReport
{
    public class FssPeriodControl : PeriodControl
    {
        public FssPeriodControl()
        {
            InitializeComponent();
            comboBoxPeriod.DataSource = new Period[]
                              {
                                  new Any(),
                                  new Quarter("I квартал"),
                                  new HalfYear("I полугодие"),
                                  new NineMonths(),
                                  new Year()
                              };
        }

        private void InitializeComponent()
        {
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownYear)).BeginInit();
			this.SuspendLayout();
			this.numericUpDownYear.Location = new System.Drawing.Point(164, 1);
			// 
			// comboBoxPeriodPart
			// 
			this.comboBoxPeriodPart.Visible = false;
			// 
			// comboBoxPeriod
			// 
			this.comboBoxPeriod.Size = new System.Drawing.Size(158, 21);
			// 
			// FssPeriodControl
			// 
			this.Name = "FssPeriodControl";
			this.Size = new System.Drawing.Size(220, 23);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownYear)).EndInit();
			this.ResumeLayout(false);

        }
    }
}
