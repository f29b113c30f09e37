using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    /// <summary>
    /// Splits a path into its tokens: elements, then an attribute, inner text or index.
    /// </summary>
    internal interface IPathTokenizer
    {
        List<Token> Tokenize(string path);
    }
}
