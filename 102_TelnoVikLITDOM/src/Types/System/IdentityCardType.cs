/*
 * Checks identity-document nodes against a reference table. The document-kind code in the child
 * КодУдЛичн selects a row, and that row's exp column is a regex the series-and-number child must
 * match. IdentityCardType reads table identityCard and child СерНом; IdentityCardType2006 reads
 * identityCard2006 and child СерНомДок; otherwise the two classes are the same. Only the
 * node-based server check does any work: the string checks and client checks return empty lists,
 * so without a database the node passes with no results. Both kinds of failure are reported as
 * warnings.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class IdentityCardType : DatabaseLinkedType
    {

        public IdentityCardType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        protected override List<CheckResult> ClientCheck(DataTreeNode dataTreeNode)
        {
            // трудно проверить клиентскую проверку, так как содержимое XML служб. таблицы не маппится на class DataTreeNode
            return new List<CheckResult>();
        }

        protected override List<CheckResult> ServerCheck(SqlConnection openedConnection, string value)
        {
            // Value-only checks return no results; the rule works only on the node's two children.
            return new List<CheckResult>();
        }

        protected override List<CheckResult> ClientCheck(string value)
        {
            return new List<CheckResult>();
        }

        protected override List<CheckResult> ServerCheck(SqlConnection openedConnection, DataTreeNode dataTreeNode)
        {
            // список выбранных строк справочника документов. Должна быть или одна строка, или не быть их вообще.
            var commandSelect =
                new SqlCommand("select name, exp, msg from identityCard where code = @value", openedConnection);
            DataTreeNode codeNode = dataTreeNode.GetSingleNode("КодУдЛичн");
            commandSelect.Parameters.AddWithValue("@value", codeNode.Value);
            // Only the first returned row is read; any further rows with the same code are
            // ignored.
            using (SqlDataReader reader = commandSelect.ExecuteReader())
            {
                // если запись в справочнике не найдена, значит не проверяем
                if (!reader.Read())
                {
                    // An unknown code is reported as a warning, not an error.
                    return CheckResults(new CheckResult("Значение " + codeNode.Value + " кода вида документа, удостоверяющего личность, не найдено в справочнике", ErrorLevel.Warning));
                }
                var formatString = (string) reader["exp"];
                DataTreeNode valueNode = dataTreeNode.GetSingleNode("СерНом");
                // The pattern comes from the table, so anchoring depends on the stored exp text;
                // for example, an exp without ^ and $ accepts any value that contains a match.
                if (!MatchRegExp(valueNode.Value, formatString))
                {
                    string docName = (string) reader["name"];
                    string docMessage = (string) reader["msg"];
                    // The checked value is passed to CheckResult as an extra argument alongside
                    // the message.
                    return CheckResults(new CheckResult("Значения серии и номера для документа \"" + docName + "\" должны соответствовать формату: " + docMessage, valueNode.Value, ErrorLevel.Warning));
                }
            }
            return CheckResults(new CheckResult());
        }
    }

    /// <summary>
    /// Same flow as IdentityCardType, but against table identityCard2006 and with the
    /// series-and-number child named СерНомДок.
    /// </summary>
    public class IdentityCardType2006 : DatabaseLinkedType
    {

        public IdentityCardType2006(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        protected override List<CheckResult> ClientCheck(DataTreeNode dataTreeNode)
        {
            // трудно проверить клиентскую проверку, так как содержимое XML служб. таблицы не маппится на class DataTreeNode
            return new List<CheckResult>();
        }

        protected override List<CheckResult> ServerCheck(SqlConnection openedConnection, string value)
        {
            return new List<CheckResult>();
        }

        protected override List<CheckResult> ClientCheck(string value)
        {
            return new List<CheckResult>();
        }

        protected override List<CheckResult> ServerCheck(SqlConnection openedConnection, DataTreeNode dataTreeNode)
        {
            // список выбранных строк справочника документов. Должна быть или одна строка, или не быть их вообще.
            var commandSelect =
                new SqlCommand("select name, exp, msg from identityCard2006 where code = @value", openedConnection);
            DataTreeNode codeNode = dataTreeNode.GetSingleNode("КодУдЛичн");
            commandSelect.Parameters.AddWithValue("@value", codeNode.Value);
            using (SqlDataReader reader = commandSelect.ExecuteReader())
            {
                // если запись в справочнике не найдена, значит не проверяем
                if (!reader.Read())
                {
                    return CheckResults(new CheckResult("Значение " + codeNode.Value + " кода вида документа, удостоверяющего личность, не найдено в справочнике", ErrorLevel.Warning));
                }
                var formatString = (string)reader["exp"];
                // The child name here differs from IdentityCardType's СерНом.
                DataTreeNode valueNode = dataTreeNode.GetSingleNode("СерНомДок");
                if (!MatchRegExp(valueNode.Value, formatString))
                {
                    string docName = (string)reader["name"];
                    string docMessage = (string)reader["msg"];
                    return CheckResults(new CheckResult("Значения серии и номера для документа \"" + docName + "\" должны соответствовать формату: " + docMessage, valueNode.Value, ErrorLevel.Warning));
                }
            }
            return CheckResults(new CheckResult());
        }
    }
}
