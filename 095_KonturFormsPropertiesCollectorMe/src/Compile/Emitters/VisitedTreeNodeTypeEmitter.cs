/*
 * Generates a runtime type named "<prefix>.VisitedNodes" with one public bool field for each
 * distinct element-path prefix of the used paths. Each path is tokenized and cut at its first
 * non-element token, and every leading prefix becomes a field name; tokens a, b, then an
 * attribute-like token yield fields "/a" and "/a/b".
 */
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters
{
    internal class VisitedTreeNodeTypeEmitter : IVisitedTreeNodeTypeEmitter
    {
        private readonly IPathTokenizer tokenizer;

        public VisitedTreeNodeTypeEmitter(IPathTokenizer tokenizer)
        {
            this.tokenizer = tokenizer;
        }

        public Type Emit(ModuleBuilder module, IEnumerable<string> usedPaths, string namespacePrefix)
        {
            var visitedNodes = module.DefineType(namespacePrefix + ".VisitedNodes");
            foreach (var usedPath in usedPaths
                .Select(this.tokenizer.Tokenize)
                .Select(tokens => tokens.TakeWhile(t => t is ElementToken))
                .SelectMany(GetAllPrefixes)
                .Distinct())
            {
                visitedNodes.DefineField(usedPath, typeof(bool), FieldAttributes.Public);
            }

            return visitedNodes.CreateTypeInfo();
        }

        private static IEnumerable<string> GetAllPrefixes(IEnumerable<Token> tokens)
        {
            var currentPrefix = "";
            foreach (var token in tokens)
            {
                // Each prefix extends the previous one, so the sequence grows one segment at a
                // time.
                currentPrefix += "/" + token.Value;
                yield return currentPrefix;
            }
        }
    }
}
