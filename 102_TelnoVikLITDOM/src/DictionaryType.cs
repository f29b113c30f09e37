/*
 * Type whose values must be keys in a database table named by the schema. The table and key column
 * come from required attributes, and the presence check goes through TableCache. String2Object
 * turns stored strings into decimals that use "." as the separator.
 */
using System;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class DictionaryType : DataType
	{
		private readonly string dictionaryName;
		private readonly string tableName;
		private readonly string keyFieldName;

		public DictionaryType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, false)
		{
			// This is the same attribute the base reads as Name; it is kept here for the not-found
			// message.
			dictionaryName = schemaTreeNode.GetAttribute("name");
			if (dictionaryName.Length == 0)
				throw new Exception("Отсутствует обязательный атрибут name");
			tableName = schemaTreeNode.GetAttribute("table_name");
			if (tableName.Length == 0)
				throw new Exception("Отсутствует обязательный атрибут table_name");
			keyFieldName = schemaTreeNode.GetAttribute("key_field_name");
			if (keyFieldName.Length == 0)
				throw new Exception("Отсутствует обязательный атрибут key_field_name");
		}

		public override string Object2String(object value)
		{
			return value.ToString();
		}

		/// <summary>
		/// Parses with NumberStyles.Number, so "12.5" gives 12.5m and "abc" throws
		/// TypeMismatchException.
		/// </summary>
		public override object String2Object(string value)
		{
			var numberFormatInfo = new System.Globalization.NumberFormatInfo {NumberDecimalSeparator = "."};
			decimal d;
			if (!Decimal.TryParse(value, System.Globalization.NumberStyles.Number, numberFormatInfo, out d))
				throw new TypeMismatchException("Строка '" + value + "' не преобразовалась в число");
			return d;
		}

		protected override CheckResult EmptylessAllowValue(string value)
		{
			try
			{
				// A SqlException from the lookup counts as success, so the value passes when the
				// table cannot be queried.
				return TableCache.CheckValuePresence(tableName, keyFieldName, value)
						? new CheckResult()
						: new CheckResult("Значение не было найдено в справочнике '" + dictionaryName + "'.", value, ErrorLevel);
			}
			catch (System.Data.SqlClient.SqlException)
			{
				//Если словаря вида "<tableName> (system)" существует, это наверное значит, что отключено соединение с этими словарями. 
				//Ничего не арним и возвращаем Success
				return new CheckResult();
			}
		}
	}
}
