/*
 * Period picker that turns a period kind, an optional part of it and a year into a TimeInterval.
 * comboBoxPeriod holds one Period object per kind. Changing it refills comboBoxPeriodPart with
 * that kind's parts and enables or disables the other two inputs. GetInterval then reads all three
 * inputs to build the interval.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
	/// <summary>
	/// Контрол для ввода TimeInterval.
	/// </summary>
	public class PeriodControl : UserControl
	{
		protected enum PeriodType
		{
			month,
			quarter,
			halfYear,
			nineMonths,
			year,
			any
		}

		/// <summary>
		/// Raised only from comboBoxPeriod's KeyPress while 'any' is selected, which is when the
		/// year and part inputs are disabled.
		/// </summary>
		private event KeyPressEventHandler anySelected;

		protected NumericUpDown numericUpDownYear;
		protected ComboBox comboBoxPeriodPart;
		protected ComboBox comboBoxPeriod;
		/// <summary> 
		/// Требуется переменная конструктора.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Создает новый PeriodControl.
		/// </summary>
		public PeriodControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Replaces the designer's 1900 with the current year; the box allows years from 1900
			// to 2100.
			numericUpDownYear.Value = DateTime.Now.Year;
            // Any comes first, so index 0 is the 'any' choice that Clean returns to.
            comboBoxPeriod.DataSource = new Period[] { new Any(), new Month(), new Quarter(), new HalfYear(), new NineMonths(), new Year() };
		 }

		/// <summary>
		/// Возвращает выбранный TimeInterval.
		/// </summary>
		public TimeInterval GetInterval()
		{
			Period period = GetSelectedPeriod();
			PeriodType type = period.PeriodType;
            // The 'any' kind ignores the year and part.
            if (type == PeriodType.any)
            {
                return TimeInterval.MaxInterval;
            }
            int year = (int)numericUpDownYear.Value;
			DateTime FromDate, ToDate;
			// Nine months is not an even split into parts, so its dates are fixed at 1 January to
			// 30 September.
			if (type == PeriodType.nineMonths)
			{
				FromDate = new DateTime(year, 1, 1);
				ToDate = new DateTime(year, 9, 30);
			}
			else
			{
				int parts = period.GetPeriodParts().Length;
				// Gives the months per part: 12 parts give 1, 4 give 3, 2 give 6, and a kind with
				// no parts (year) spans 12.
				int step = parts > 0 ? 12 / parts : 12;
				int part = comboBoxPeriodPart.SelectedIndex;
				// A kind with no parts leaves the part list empty with nothing selected, so the
				// year case falls back to part 0.
				if (part == -1)
					part = 0;
				// For example, quarter index 2 in 2023 has step 3, so it runs from month 7 day 1
				// to month 9 day 30; a February end in 2024 gets day 29.
				FromDate = new DateTime(year, part * step + 1, 1);
				ToDate = new DateTime(year, (part + 1) * step, DateTime.DaysInMonth(year, (part + 1) * step));
			}
			return new TimeInterval(FromDate,ToDate);
		}

        /// <summary>
		/// Override события KeyPress для numericUpDownYear и comboBoxPeriodPart
		/// </summary>
		public new event KeyPressEventHandler KeyPress
		{
			// One handler goes to the year box, the part box and anySelected, so subscribers hear
			// keys from comboBoxPeriod only while 'any' is selected.
			add
			{
				numericUpDownYear.KeyPress += value;
				comboBoxPeriodPart.KeyPress += value;
                anySelected += value;
			}
			remove
			{
				numericUpDownYear.KeyPress -= value;
				comboBoxPeriodPart.KeyPress -= value;
                anySelected -= value;
			}
		}

		public void Clean()
		{
			comboBoxPeriod.SelectedIndex = 0;
		}

		#region Вложенные классы

		private void comboBoxPeriodType_SelectedIndexChanged(object sender, EventArgs e)
		{
			Period period = (Period)comboBoxPeriod.SelectedItem;
			// Enables the year box for every kind except 'any'; the part box's state is then set
			// again from the part count.
			comboBoxPeriodPart.Enabled = numericUpDownYear.Enabled = (period.PeriodType != PeriodType.any);

			string[] parts = period.GetPeriodParts();
			comboBoxPeriodPart.DataSource = parts;
			// Kinds without parts (year, nine months, any) leave the part box empty and disabled.
			comboBoxPeriodPart.Enabled = parts.Length > 0;
		}

		private Period GetSelectedPeriod()
		{
			return (Period)comboBoxPeriod.SelectedItem;
		}

		#region Период
		protected abstract class Period
		{
			protected Period(string userText)
			{
				UserText = userText;
			}

			/// <summary>
			/// Empty by default; GetInterval spans such kinds over the whole year unless it has
			/// handled them earlier.
			/// </summary>
			public virtual string[] GetPeriodParts() { return new string[0]; }
			public abstract PeriodType PeriodType { get; }

			private string UserText
			{
				get;
				set;
			}

			/// <summary>
			/// The combo box shows each kind by this text.
			/// </summary>
			public override string ToString()
			{
				return UserText;
			}
		}

		private class Month : Period
		{
			public Month() : base("Месяц")
			{}

			public override string[] GetPeriodParts()
			{
				// Order matters: index i maps to month i+1 with a step of 1.
				return new string[] { "январь", "февраль", "март", "апрель", "май", "июнь", "июль", "август", "сентябрь", "октябрь", "ноябрь", "декабрь" };
			}

			public override PeriodType PeriodType
			{
				get { return PeriodType.month; }
			}
		}

		protected class Quarter : Period
		{
			public Quarter() : base("Квартал")
			{}

			public Quarter(string userText) : base(userText)
			{}

			public override string[] GetPeriodParts()
			{
				return new string[] { "I квартал", "II квартал", "III квартал", "IV квартал" };
			}

			public override PeriodType PeriodType
			{
				get { return PeriodType.quarter; }
			}
		}

		protected class HalfYear : Period
		{
			public HalfYear() : base("Полугодие")
			{}

			public HalfYear(string userText) : base(userText)
			{}

			public override string[] GetPeriodParts()
			{
				return new string[] { "I полугодие", "II полугодие" };
			}

			public override PeriodType PeriodType
			{
				get { return PeriodType.halfYear; }
			}
		}

		protected class NineMonths : Period
		{
			public NineMonths() : base("9 месяцев")
			{}

			public override PeriodType PeriodType
			{
				get { return PeriodType.nineMonths; }
			}
		}

		protected class Year : Period
		{
			public Year() : base("Год")
			{}

			public override PeriodType PeriodType
			{
				get { return PeriodType.year; }
			}
		}

		protected class Any : Period
		{
			public Any() : base("любой")
			{}

			public override PeriodType PeriodType
			{
				get { return PeriodType.any; }
			}
		}
		#endregion
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			numericUpDownYear = new System.Windows.Forms.NumericUpDown();
			comboBoxPeriodPart = new System.Windows.Forms.ComboBox();
			comboBoxPeriod = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize) (numericUpDownYear)).BeginInit();
			SuspendLayout();
			// 
			// numericUpDownYear
			// 
			numericUpDownYear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			numericUpDownYear.Location = new System.Drawing.Point(164, 25);
			numericUpDownYear.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
			numericUpDownYear.Minimum = new decimal(new int[] { 1900, 0, 0, 0 });
			numericUpDownYear.Name = "numericUpDownYear";
			numericUpDownYear.Size = new System.Drawing.Size(56, 20);
			numericUpDownYear.TabIndex = 2;
			numericUpDownYear.Value = new decimal(new int[] { 1900, 0, 0, 0 });
			// 
			// comboBoxPeriodPart
			// 
			comboBoxPeriodPart.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			comboBoxPeriodPart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxPeriodPart.Location = new System.Drawing.Point(0, 24);
			comboBoxPeriodPart.Name = "comboBoxPeriodPart";
			comboBoxPeriodPart.Size = new System.Drawing.Size(158, 21);
			comboBoxPeriodPart.TabIndex = 1;
			// 
			// comboBoxPeriod
			// 
			comboBoxPeriod.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			comboBoxPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxPeriod.Location = new System.Drawing.Point(0, 0);
			comboBoxPeriod.Name = "comboBoxPeriod";
			comboBoxPeriod.Size = new System.Drawing.Size(220, 21);
			comboBoxPeriod.TabIndex = 0;
			comboBoxPeriod.SelectedIndexChanged += comboBoxPeriodType_SelectedIndexChanged;
			comboBoxPeriod.KeyPress += comboBoxPeriod_KeyPress;
			// 
			// PeriodControl
			// 
			Controls.Add(comboBoxPeriodPart);
			Controls.Add(comboBoxPeriod);
			Controls.Add(numericUpDownYear);
			Name = "PeriodControl";
			Size = new System.Drawing.Size(220, 46);
			((System.ComponentModel.ISupportInitialize) (numericUpDownYear)).EndInit();
			ResumeLayout(false);
		}
		#endregion

		internal ComboBox ComboBoxPeriod
		{
			get { return comboBoxPeriod; }
		}

        private void comboBoxPeriod_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (IsAnySelected && anySelected != null)
            {
                anySelected(sender, e);
            }
        }

	    public bool IsAnySelected
	    {
	        get { return (GetSelectedPeriod().PeriodType == PeriodType.any); }
	    }
	}
}
