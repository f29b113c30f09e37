/*
 * Adds deduction-total rules to the structural check of a node. The sums of the ПравоВыч entries
 * are split by code into a standard total (codes starting with 1) and a property total (codes
 * starting with 3). The claimed sums СумСтНалВыч and СумИмуВыч must not exceed those totals. When
 * the property total is nonzero, the notice number, notice date and issuing-office fields must be
 * filled. The node is kept in a field so the private properties can read it, and Check sets that
 * field before they are used.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class СтандИмущВычет : DefaultType
    {
        private DataTreeNode dataTreeNode;

        public СтандИмущВычет(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            this.dataTreeNode = dataTreeNode;
            var result = base.Check(dataTreeNode);

            Decimal totalStandartVych = 0;
            Decimal totalImushVych = 0;

            foreach (DataTreeNode node in ПравоВыч)
            {
                string code = GetValueIfExists(node, "КодВыч");
                decimal sum = GetDecimalValueIfExists(node, "СумВычет");
                // Only three-character codes count. For example, entries 104 = 400, 311 = 1000 and
                // 20 = 50 give a standard total of 400 and a property total of 1000; the
                // two-character code is skipped.
                if (code.Length == 3)
                {
                    if (code.Substring(0, 1) == "1")
                        totalStandartVych = totalStandartVych + sum;
                    if (code.Substring(0, 1) == "3")
                        totalImushVych = totalImushVych + sum;
                }
            }

            // Missing sums read as 0, so with a standard total of 400 a claimed 500 is an error,
            // while an absent СумСтНалВыч passes.
            if (СумСтНалВыч > totalStandartVych)
            {
                result.Add(new CheckResult("Общая сумма предоставленных стандартных налоговых вычетов не должна превышать суммы стандартных налоговых вычетов, указанных в разделе 4", ErrorLevel.Error));
            }
            if (СумИмуВыч > totalImushVych)
            {
                result.Add(new CheckResult("Общая сумма предоставленных имущественных налоговых вычетов не должна превышать суммы имущественных налоговых вычетов, указанных в разделе 4", ErrorLevel.Error));
            }

            // A nonzero property total, even a negative one, triggers the check of the notice
            // fields.
            if (totalImushVych != Decimal.Zero)
            {
                if (GetValueIfExists(dataTreeNode, "НомерУвед") == String.Empty)
                {
                    result.Add(new CheckResult("Поле 'Номер уведомления, подтверждающего право на имущественный налоговый вычет' должно быть заполнено", ErrorLevel.Error));
                }

                if (GetValueIfExists(dataTreeNode, "ДатаУвед") == String.Empty)
                {
                    result.Add(new CheckResult("Поле 'Дата выдачи уведомления' должно быть заполнено", ErrorLevel.Error));
                }

                if (GetValueIfExists(dataTreeNode, "ИФНС") == String.Empty)
                {
                    result.Add(new CheckResult("Поле 'Код налогового органа, выдавшего уведомление' должно быть заполнено", ErrorLevel.Error));
                }
            }

            return result;
        }

        private Decimal СумИмуВыч
        {
            get { return GetDecimalValueIfExists(dataTreeNode, "СумИмуВыч"); }
        }

        private Decimal СумСтНалВыч
        {
            get { return GetDecimalValueIfExists(dataTreeNode, "СумСтНалВыч"); }
        }

        private List<DataTreeNode> ПравоВыч
        {
            get { return dataTreeNode.SelectNodeList("ПравоВыч"); }
        }
    }
}
