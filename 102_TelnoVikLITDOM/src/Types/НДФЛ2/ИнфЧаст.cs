/*
 * Extends the Ставка checks for one taxpayer part of the report with three rules. They read
 * ФизЛицо/Статус, Доходы/Ставка and Доходы/ДохВыч through the properties below. Статус 2 requires
 * Ставка 30. Статус 1 forbids two ДохВыч with the same КодДоход and НомМес. СтандИмущВычет may
 * exist only when Ставка is 13. The properties are evaluated on each use and read the node stored
 * in the field.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class ИнфЧаст : Ставка
    {
        public ИнфЧаст(SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            // Set before base.Check so the field is ready for the three checks that follow it.
            this.dataTreeNode = dataTreeNode;
            var checkResults = base.Check(dataTreeNode);
            CheckНерезидент(checkResults);
            CheckРезидент(checkResults);
            CheckСтавка(checkResults);
            return checkResults;
        }

        private string Статус
        {
            get
            {
                return GetValueIfExists(dataTreeNode, "ФизЛицо/Статус");
            }
        }

        private int Ставка
        {
            get
            {
                return GetIntValueIfExists(dataTreeNode, "Доходы/Ставка");
            }
        }

        private IEnumerable<DataTreeNode> ДохВыч
        {
            get
            {
                return dataTreeNode.SelectNodeList("Доходы/ДохВыч");
            }
        }

        private void CheckНерезидент(List<CheckResult> checkResults)
        {
            if(Статус == "2" && Ставка != 30)
                checkResults.Add(new CheckResult("Для нерезидентов все виды доходов должны облагаться по ставке 30%", ErrorLevel.Error));
        }

        private void CheckРезидент(List<CheckResult> checkResults)
        {
            if(Статус == "1")
            {
                var terms = new StringCollection();
                foreach(var node in ДохВыч)
                {
                    // The pair is joined with # into one string; for example, КодДоход 2000 and
                    // НомМес 01 give 2000#01. The second ДохВыч with 2000#01 gets an Error, and so
                    // does each later one.
                    string term;
                    try
                    {
                        term = node.GetSingleNode("КодДоход").Value + "#" + node.GetSingleNode("НомМес").Value;
                    }
                    catch(global::System.NullReferenceException)
                    {
                        continue;
                    }
                    if(terms.Contains(term))
                        checkResults.Add(
                            new CheckResult(
                                "Для резидента узел данных \"Доходы\" (\"Сведения об облагаемых доходах\") не может содержать два и более узла \"ДохВыч\"(\"Доходы и вычеты\") с одинаковой парой значений \"НомМес\"(\"Месяц\") и \"КодДоход\"(\"Код дохода\"). В случае получения дохода одного и того же вида, значения полученных сумм складываются (значения: Месяц: " +
                                node.GetSingleNode("НомМес").Value + ", Код дохода: " + node.GetSingleNode("КодДоход").Value + ")", ErrorLevel.Error));
                    else
                        terms.Add(term);
                }
            }
        }

        private void CheckСтавка(List<CheckResult> checkResults)
        {
            // Passes when Ставка is 13 or when СтандИмущВычет is absent. Only a present
            // СтандИмущВычет with another Ставка is reported.
            if(Ставка == 13 || dataTreeNode.GetSingleNode("СтандИмущВычет") == null)
                return;
            checkResults.Add(new CheckResult("Раздел \"СтандИмущВычет\" (\"Стандартные и имущественные налоговые вычеты\") формируется только для справок, содержащих доходы, облагаемые по ставке 13%", ErrorLevel.Error));
        }

        private DataTreeNode dataTreeNode;
    }
}
