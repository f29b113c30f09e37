/*
 * Base for single-value types. A node is checked through its text value, and empty strings are
 * settled here against canBeEmpty. Only non-empty values reach the subclass's CheckValue, whose
 * one result is wrapped in a list.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.DOM;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
   public abstract class AtomType : BaseType
    {
        public AtomType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public AtomType(TelnoVik.LIT.DOM.FastChecker.TypeDescription typeDescription)
            : base(typeDescription)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            string value = dataTreeNode.Value;
            return Check(value);
        }

        public override List<CheckResult> Check(String value)
        {
            // Only the exact empty string counts as empty; a value made of spaces goes on to
            // CheckValue.
            if (!canBeEmpty && value == String.Empty)
            {
                return CheckResults(new CheckResult("Значение не может быть пустым", ErrorLevel.Error));
            }
            if (canBeEmpty && value == String.Empty)
            {
                return CheckResults(new CheckResult());
            }
            return CheckResults(CheckValue(value));
        }

        protected abstract CheckResult CheckValue(string value);
    }
}
