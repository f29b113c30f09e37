namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar
{
    /// <summary>
    /// A node of a parsed filter expression: an operation over operands, or a leaf operand.
    /// </summary>
    internal interface IExpressionResult
    {
    }

    /// <summary>
    /// Turns a parsed path into the container of its filter operations.
    /// </summary>
    internal interface IVisitor
    {
        Dto.Auxiliary.PathContainer Visit(PathResult pathResult);
    }
}
