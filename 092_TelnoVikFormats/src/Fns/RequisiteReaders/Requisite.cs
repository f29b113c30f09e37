/*
 * Immutable code–value pair, produced by RequisiteParser from one "code:value" line.
 */
namespace TelnoVik.Formats.Fns.RequisiteReaders
{
    internal class Requisite
    {
        public Requisite(string code, string value)
        {
            Code = code;
            Value = value;
        }

        public string Code { get; }

        public string Value { get; }
    }
}
