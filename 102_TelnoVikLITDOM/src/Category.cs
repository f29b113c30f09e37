namespace TelnoVik.LIT.DOM
{
    /// <summary>
    /// Category of a schema node (its "category" attribute, parsed ignoring case). None is the default
    /// value: a node of category None is checked only with the common checks.
    /// </summary>
    public enum Category
    {
        None,
        Common,
        Syntax,
        Semantics
    }
}
