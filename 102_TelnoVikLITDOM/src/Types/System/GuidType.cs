/*
 * Checks GUID text in the hyphenated 8-4-4-4-12 hex form, in either letter case and without
 * braces, and supplies a new upper-case GUID as the default.
 */
using System;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class GuidType : AtomType
    {
        private static readonly Regex guidRegex =
            new Regex(string.Format("^{0}{{{1}}}-{0}{{{2}}}-{0}{{{3}}}-{0}{{{4}}}-{0}{{{5}}}$", 
                "[0-9a-fA-F]", 8, 4, 4, 4, 12), RegexOptions.Compiled);

		public GuidType(SchemaTreeNode schemaTreeNode) : base(schemaTreeNode) {}

		protected override string TypeSpecificDefaultValue
		{
			// Format "D" is the hyphenated form without braces, so this default passes the regex.
			get { return Guid.NewGuid().ToString("D").ToUpper(); }
		}

		protected override CheckResult CheckValue(string value)
		{
			if(!guidRegex.IsMatch(value))
			{
                return new CheckResult("Значение не является GUID", ErrorLevel.Error);
			}
            return CheckResult.Success;
		}
    }
}
