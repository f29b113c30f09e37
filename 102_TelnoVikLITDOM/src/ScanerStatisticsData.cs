/*
 * Produces statistics tokens from a form element in three stages: five fixed file requisites,
 * sender information from the factory's scanner, then report rows. Fields are parsed as
 * ActivityStatistics and sorted by row name, row number and column. Consecutive fields of one row
 * merge into a single token: its value is their typed values joined by commas, and its name is the
 * schema lexeme for that row. Rows whose values are all empty or zero produce no token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class ScanerStatisticsData : CompoundScaner
    {
        public ScanerStatisticsData(XmlElement formElement, IScanerStatisticsFactory scanerFactory)
            : base(new IScaner[]
                {
                       new FileRequisitiesScaner(formElement),
                       scanerFactory.CreateSenderInfoScaner(formElement),
                       new ActivitiesScaner(formElement, scanerFactory),
                })
        {
        }

        private class FileRequisitiesScaner : DataScaner
        {
            public FileRequisitiesScaner(XmlElement formElement)
            {
                var outputFiles = new[]
                    {
                        "DateBegin",
                        "DateEnd",
                        "BatchNumber",
                        "CodePartPresenceAttribute",
                        "ReportsCount",
                    };
                // Every one of these requisites is required; GetRequisite throws if one is
                // missing.
                foreach(var outputFile in outputFiles)
                    tokens.Add(new Token(outputFile, GetRequisite(formElement, outputFile), new InnerDataErrorSourceBuilder()));
            }
        }

        private class ActivitiesScaner : DataScaner
        {
            /// <summary>
            /// The decimal point is "." regardless of the current culture.
            /// </summary>
            private readonly IFormatProvider decimalFormatInfo = new NumberFormatInfo {NumberDecimalSeparator = "."};
            private readonly Hashtable activityTokenNames = new Hashtable();

            public ActivitiesScaner(XmlElement formElement, IScanerStatisticsFactory scanerFactory)
            {
                var schema = scanerFactory.SchemaFactory.CreateSchemaTree();
                TypesBase schemeTypesBase = scanerFactory.SchemaFactory.CreateTypesBase();
                // Schema nodes under Содержание_отчета that carry an io lexeme.
                var activitiesScheme = schema.RootNode.GetSingleNode("//node[@name='Содержание_отчета']").GetNodeList(".//node[io/@lexeme]");
                var typeResolver = scanerFactory.CreateTypeResolver(activitiesScheme, schemeTypesBase);
                foreach(var activity in activitiesScheme)
                {
                    var tokenName = activity.GetSingleNode("io").GetAttribute("lexeme");
                    // Lexemes must be numeric. Keying by int makes "00002" and "2" the same row
                    // code, and a repeated code throws in Add.
                    var activityCode = Convert.ToInt32(tokenName);
                    activityTokenNames.Add(activityCode, tokenName);
                }
                var activityValues = new SortedList();
                foreach(XmlElement node in formElement.SelectNodes("field"))
                {
                    var activity = new ActivityStatistics(node.GetAttribute("code"), node.GetAttribute("value"));
                    // A field that repeats an earlier one's row name, row number and column throws
                    // from Add.
                    activityValues.Add(activity, null);
                }
                var values = new List<string>();
                // Sentinel with no values: the first real field usually starts a new row, and
                // AddToken on the empty list emits nothing.
                var previousActivity = new ActivityStatistics("П000000000000/0/0", "");
                foreach(ActivityStatistics activity in activityValues.Keys)
                {
                    // A row change flushes the collected values before the new field is added.
                    var sameRow = previousActivity.IsSameRow(activity);
                    if (!sameRow)
                    {
                        AddToken(previousActivity, values);
                        values = new List<string>();
                    }

                    values.Add(typeResolver.GetTypedValue(activity, sameRow));
                    previousActivity = activity;
                }
                // Flushes the last row.
                AddToken(previousActivity, values);
            }

            private void AddToken(ActivityStatistics activityStatistics, IEnumerable<string> values)
            {
                var valuesList = (values as IList<string>) ?? values.ToList();
                // A row is kept if some value is not empty, not a pair of quotes, and not a number
                // equal to zero. E.g. "0", "''" and "0.00" together are dropped, while "0" with
                // "12" is kept.
                if(valuesList.Where(v => v != "" && v != "\"\"" && v != "''").Any(v =>
                    {
                        decimal number;
                        return !decimal.TryParse(v, NumberStyles.Number, decimalFormatInfo, out number) || number != 0;
                    }))
                {
                    int rowCode;
                    // RowName "00002" parses to 2 and looks up the lexeme stored for code 2; a
                    // non-numeric row name or an unknown code leaves the name null.
                    var tokenName = int.TryParse(activityStatistics.RowName, out rowCode) ? (string)activityTokenNames[rowCode] : null;
                    tokens.Add(new Token(tokenName, string.Join(",", valuesList.ToArray()), new InnerDataErrorSourceBuilder()));
                }
            }
        }
    }
}
