using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
	public class CalculatorStatistics : Calculator
	{
		/// <summary>
		/// rows and cols use the Range syntax. The matrix width runs only to the highest column
		/// with an existing node in any row, but is at least one column; cells that do not exist
		/// read as 0.
		/// </summary>
		public ValueMatrix GetValue(string rows, string cols)
		{
			var rowsRange = new Range(rows);
			var colsRange = new Range(cols);

			// Вычислить число столбцов с записями
			var colCount = colsRange.Begin;
			for(var row = rowsRange.Begin; row <= rowsRange.End; row++)
			{
				for(var col = colsRange.End; col >= colsRange.Begin; col--)
				{
					if (NodeExist(row, col) && col > colCount)
						colCount = col;
				}
			}
			// Converts the highest absolute column into a width counted from Begin, for example
			// columns 3–8 with the last node at 6 give 4.
			colCount -= colsRange.Begin - 1;
			var items = new decimal[rowsRange.Length, colCount];
			for(var row = 0; row < rowsRange.Length; row++)
			{
				for(var col = 0; col < colCount; col++)
				{
					items[row, col] = GetValue(rowsRange.Begin + row, colsRange.Begin + col);
				}
			}
			return new ValueMatrix(items);
		}

		public bool IsAppropriateReportingPeriod(int reportingPeriodNumber, string checkPeriod)
		{
			switch (checkPeriod)
			{
				case "месячный":
					return true;
				case "квартальный":
					// A quarterly form is due only in months 3, 6, 9 and 12.
					return reportingPeriodNumber % 3 == 0;
				case "годовой":
					return reportingPeriodNumber == 12;
				default:
					return false;
			}
		}

		public int GetRequisite(string requisiteCode)
		{
			return ContextTreeNode.DataTree.RootNode.GetSingleNode("//" + requisiteCode).IntValue;
		}


		private decimal GetValue(int row, int col)
		{
			// The node name is П00000 followed by the row in five digits and the column in two,
			// for example row 12 and column 3 give П000000001203.
			return ContextTreeNode.DataTree.RootNode.GetSingleNode(string.Format("//П00000{0:00000}{1:00}", row, col)).Return(n => n.DecimalValue, 0m);
		}

		private bool NodeExist(int row, int col)
		{
			return ContextTreeNode.DataTree.RootNode.GetSingleNode(string.Format("//П00000{0:00000}{1:00}", row, col)) != null;
		}
	}
}
