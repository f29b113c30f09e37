/*
 * Accepts exactly four digits that are not later than the current year of the local clock. There
 * is no lower bound, so "0000" passes.
 */
using System;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
	public class YearType : AtomType
	{
		public YearType(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
		}

		public YearType(FastChecker.TypeDescription typeDescription)
			: base(typeDescription)
		{
		}

		protected override CheckResult CheckValue(string value)
		{
			if ( !MatchRegExp(value, @"^\d{4}$") )
				return new CheckResult("Значение года не соответствует формату (4 цифры)", ErrorLevel.Error);
			// The year is read on each call, so a value rejected in one year is accepted in a
			// later one.
			if (int.Parse(value) > DateTime.Now.Year)
				return new CheckResult("Год должен быть не больше текущего", ErrorLevel.Error);
			return new CheckResult();
		}
	}
}
