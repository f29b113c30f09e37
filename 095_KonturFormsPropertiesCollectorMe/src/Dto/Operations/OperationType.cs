/*
 * Names each kind of expression node, so that an IOperation and the IOperationCompiler that emits
 * its IL are paired by the same OperationType value.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    /// <summary>
    /// The kinds of operations; each has one parser (by element name) and one compiler.
    /// </summary>
    internal enum OperationType
    {
        /// <summary>
        /// The members have no explicit values and are numbered in declaration order from zero, so
        /// inserting one renumbers every member after it.
        /// </summary>
        And,
        Any,
        CalculateErrors,
        Call,
        Cast,
        Choose,
        Coalesce,
        Compare,
        Const,
        Digits,
        /// <summary>
        /// The parser builds this from exactly two child elements, with the first as the left
        /// operand; Ge, Gt and Le are built the same way.
        /// </summary>
        Eq,
        Exists,
        ExternalCall,
        Format,
        Ge,
        Get,
        Global,
        Gt,
        JsonDeserialize,
        JsonEnumerable,
        JsonExcept,
        JsonObject,
        Le,
        Length,
        Lt,
        Minus,
        Multiply,
        NEq,
        Normalize,
        Not,
        Or,
        Pad,
        Plugin,
        Regex,
        Replace,
        Round,
        Substring,
        Sum,
        Ticks,
        Trim,
        Var
    }
}
