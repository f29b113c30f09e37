using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile
{
    /// <summary>
    /// A node of the tree of the document paths a property set reads: one node an element step,
    /// with the context fields its attributes and inner text fill.
    /// </summary>
    internal class CompileTreeNode
    {
        public CompileTreeNode(string fullName, bool isRoot)
        {
            FullName = fullName;
            IsRoot = isRoot;
        }

        /// <summary>
        /// The element path of the node without stars, e.g. "/Файл/Документ"; "" for the root.
        /// </summary>
        public string FullName { get; }

        public bool IsRoot { get; }

        /// <summary>
        /// The element repeats (its path reads it with "/*").
        /// </summary>
        public bool IsMultiple { get; set; }

        /// <summary>
        /// The node runs the document-level rules whenever it ends: the root, at the end of the
        /// documents.
        /// </summary>
        public bool ExecutionMarker => IsRoot;

        /// <summary>
        /// The path whose context field records that the element exists, when a rule reads the
        /// element itself.
        /// </summary>
        public string ExistsPath { get; set; }

        /// <summary>
        /// (context field path, attribute name) pairs.
        /// </summary>
        public List<(string, string)> AttributePaths { get; } = new List<(string, string)>();

        public List<string> InnerTextPaths { get; } = new List<string>();

        public Dictionary<string, CompileTreeNode> Children { get; } = new Dictionary<string, CompileTreeNode>();

        /// <summary>
        /// The emitted node type, set once the node is compiled.
        /// </summary>
        public Type StatelessNodeType { get; set; }
    }

    internal interface ICompileTreeBuilder
    {
        CompileTreeNode Build(string[] paths);
    }

    internal class CompileTreeBuilder : ICompileTreeBuilder
    {
        private readonly IPathTokenizer tokenizer;

        public CompileTreeBuilder(IPathTokenizer tokenizer)
        {
            this.tokenizer = tokenizer;
        }

        public CompileTreeNode Build(string[] paths)
        {
            var root = new CompileTreeNode("", true);
            foreach (var path in paths)
            {
                var node = root;
                var tokens = tokenizer.Tokenize(path);
                foreach (var element in tokens.OfType<ElementToken>())
                {
                    if (!node.Children.TryGetValue(element.Value, out var child))
                    {
                        child = new CompileTreeNode(node.FullName + "/" + element.Value, false);
                        node.Children.Add(element.Value, child);
                    }

                    child.IsMultiple |= element.IsMultiple;
                    node = child;
                }

                switch (tokens.LastOrDefault())
                {
                    case AttributeToken attribute:
                        node.AttributePaths.Add((path, attribute.Value));
                        break;
                    case InnerTextToken _:
                        node.InnerTextPaths.Add(path);
                        break;
                    case IndexToken _:
                        // The index of a repeated element is counted by its context, not read.
                        break;
                    default:
                        if (!node.IsRoot)
                            node.ExistsPath = path;
                        break;
                }
            }

            return root;
        }
    }

    /// <summary>
    /// The root node type compiled for one scenario.
    /// </summary>
    internal class InternalCompilationResult
    {
        public InternalCompilationResult(string scenario, Type rootType)
        {
            Scenario = scenario;
            RootType = rootType;
        }

        public string Scenario { get; }
        public Type RootType { get; }
    }
}
