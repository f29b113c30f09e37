/*
 * Accepts a dd.mm.yyyy date followed by a comma, optionally followed by a second dd.mm.yyyy date.
 * Only the digit pattern is checked, and anything else fails at Error level.
 */
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class ПериодВерОтч : MeaninglessAbstractClassImplementor
	{
		public ПериодВерОтч(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode)
		{
		}

		protected override CheckResult EmptylessAllowValue(string value)
		{
			if (!(new Regex(@"^\d{2}\.\d{2}\.\d{4},(\d{2}\.\d{2}\.\d{4})?$").IsMatch(value)))
			{
				return new CheckResult("Нарушен формат. Ожидается значение вида 'дд.мм.гггг,' или 'дд.мм.гггг,дд.мм.гггг'", ErrorLevel.Error);
			}
			return CheckResult.Success;
		}
	}
}
