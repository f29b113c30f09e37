/*
 * Adds a lookup against the ОКВЭД table to the inherited regular-expression check. A non-empty
 * value that passes the pattern must be present in the kod column after its trailing zeros and
 * dots are trimmed.
 */
using System;
using System.Data.SqlClient;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class ОКВЭДType : RegularExpressionType
	{
		public ОКВЭДType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, typesBase)
		{
		}

		protected override CheckResult EmptylessAllowValue(string value)
		{
			CheckResult emptylessAllowValue = base.EmptylessAllowValue(value);

			if (!emptylessAllowValue.Succeeded)
			{
				return emptylessAllowValue;
			}

			if (value != string.Empty)
			{
				try
				{
					if (!TableCache.CheckValuePresence("ОКВЭД", "kod", TrimZero(value)))
					{
						return new CheckResult("Значение кода по ОКВЭД не найдено в справочнике", value, ErrorLevel.Error);
					}
				}
				catch (SqlException)
				{
					return new CheckResult(); // то проверка не сработает, ошибку мы здесь не увидим
				}
				catch (InvalidOperationException)
				{
					return new CheckResult();
				}
			}

			return CheckResult.Success;
		}

		private string TrimZero(string value)
		{
			//перед проверкой надо порезать все нолики
			int position = (value.Length - 1);
			// Trims trailing '0' and '.' but always keeps the first two characters, so 10.00
			// becomes 10 and 01.10 becomes 01.1.
			while (position > 1)
			{
				if ((value[position] == '0') || (value[position] == '.'))
					position--;
				else
					break;
			}
			return value.Substring(0, position + 1);
		}
	}
}
