/*
 * Checks that a value is a key of a reference table. With a database the value is looked up
 * through TableCache; without one only emptiness and length are checked. The table name, key
 * column, length limit and severity come from a schema node or a TypeDescription.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TelnoVik.LIT.DOM.FastChecker;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class DictionaryType : DatabaseLinkedType
    {
        private readonly int maxLength;
        private readonly string dictionaryName;
        private readonly string keyFieldName;
        private readonly ErrorLevel errorLevel;

        public DictionaryType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
            //если contentLength пустой или его нет, то считаем что длина неогрантчиена (в этом случае maxLength=0)
            maxLength = schemaTreeNode.MaxLength;
            dictionaryName = schemaTreeNode.GetAttribute("dictionaryName");
            // Schema-built instances always look up the key column named code.
            keyFieldName = "code";

            string errorLevelString
                = (schemaTreeNode.GetAttribute("errorLevel") == "" ? "Error" : schemaTreeNode.GetAttribute("errorLevel"));

            // An empty errorLevel attribute means Error, as does "Error"; any other text, such as
            // "Warning" or "error", gives Warning.
            errorLevel = errorLevelString == "Error" ? ErrorLevel.Error : ErrorLevel.Warning;
        }

        public DictionaryType(TypeDescription typeDescription)
            : base(typeDescription)
        {
            maxLength = typeDescription.Length;
            dictionaryName = typeDescription.DictionaryName;
            keyFieldName = typeDescription.KeyFieldName;
            errorLevel = ErrorLevel.Error;
        }


        protected override List<CheckResult> ServerCheck(SqlConnection openedConnection, string value)
        {
            // A required empty value is not stopped here; it goes on to the table lookup.
            if ((value == String.Empty) && (canBeEmpty))
                return CheckResults(new CheckResult());

            // The server check does not apply maxLength, so a too-long value fails here only if it
            // is absent from the table.
            if (!TableCache.CheckValuePresence(dictionaryName, keyFieldName, value, openedConnection))
            {
                return CheckResults(new CheckResult("Значение " + value + " не найдено в справочнике", errorLevel));
            }
            return CheckResults(new CheckResult());
        }

        protected override List<CheckResult> ClientCheck(string value)
        {
            if (value == String.Empty)
            {
                if (canBeEmpty)
                    return CheckResults(new CheckResult());
                return CheckResults(new CheckResult("Значение не может быть пустым", ErrorLevel.Error));
            }
            //проверка длины
            if ((value.Length > maxLength) && (maxLength > 0))
            {
                // maxLength 0 means no limit; with maxLength 3, "1234" yields the message that
                // length 4 exceeds the maximum of 3.
                return CheckResults(new CheckResult(
                                                  String.Format("Длина значения ({0}) превышает максимально допустимую ({1})",
                                                                value.Length, maxLength),
                                                  ErrorLevel.Error));
            }
            return CheckResults(new CheckResult());
        }
    }
}
