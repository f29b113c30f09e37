/*
 * Loads tokens into a data tree under a given schema and category. Load optionally starts a
 * transaction and an error log before creating the root. Append then drives the token loop: each
 * head token passes through the filters in order until one returns something other than
 * NextFilter. That result decides whether to stop, consume the token, or keep it at the head for
 * another pass. At the end, the branch is popped back to the subtree schema's parent.
 */
using System;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class Loader
    {
        public static LoadResult Load(TokenBuffer tokenBuffer, SchemaFactory schemaFactory, Settings settings, bool startTransaction, bool startErrorLog, Category category)
        {
            var dataTree = new DataTree(schemaFactory, settings);
            Transaction.StopKey stopKey = null;
            ErrorLog errorLog = null;
            if (startTransaction)
                stopKey = dataTree.StartTransaction();
            if (startErrorLog)
                errorLog = dataTree.StartErrorLog();

            var root = dataTree.CreateRootNode();
            Append(tokenBuffer, settings, root, category);
            return new LoadResult(dataTree, stopKey, errorLog);
        }

        public static void Append(TokenBuffer tokenBuffer, Settings settings, DataTreeNode subroot, Category category)
        {
            var dataTree = subroot.DataTree;
            var scheme = subroot.CorrespondingSchemaTreeNode;
            var currentBranch = new Branch(subroot, category);

            var tokensTable = new TokensTable(category);
            tokensTable.AddTokens(scheme);
            // Primes the buffer before the first GetHeadToken.
            tokenBuffer.InsertNextToken();

            Token token;
            while(!Token.EOF.Match(token = tokenBuffer.GetHeadToken()))
            {
                var result = Filter.Result.NextFilter;
                var calculator = dataTree.Calculator;

                result = FilterToken(tokensTable, currentBranch, tokenBuffer, settings, calculator, result);

                if(result == Filter.Result.Stop)
                    break;

                // Any other result leaves the head token in place, so the next pass filters it
                // again.
                if(result == Filter.Result.NextToken)
                    tokenBuffer.RemoveHeadToken();

                // Refills only when the buffer is empty, with one InsertNextToken per pass.
                if(tokenBuffer.Empty)
                    tokenBuffer.InsertNextToken();
            }

            // The last token read (EOF, or the token that stopped the loop) is passed to Pop.
            currentBranch.Pop(scheme.Parent, tokensTable, token);
        }

        /// <summary>
        /// Shared static instances, applied in this order to every token.
        /// </summary>
        private static readonly Filter[] filters =
            new Filter[]
            {
                new ErrorFilter(),
                new EndingFilter(),
                new AmbiguityFilter(),
                new TokenFilter(),
            };

        private static Filter.Result FilterToken(TokensTable tokensTable, Branch currentBranch, TokenBuffer tokenBuffer, Settings settings, Calculator calculator, Filter.Result result)
        {
            for (var i = 0; i < filters.Length && result == Filter.Result.NextFilter; ++i )
                result = filters[i].Process(tokensTable, currentBranch, tokenBuffer, settings, calculator);
            return result;
        }
    }

    public class LoadException : Exception
    {
        public LoadException(string message) : base(message) {}
    }

    public class LoadResult
    {
        /// <summary>
        /// StopKey and ErrorLog are null when Load was not asked to start them.
        /// </summary>
        public LoadResult(DataTree dataTree, Transaction.StopKey stopKey, ErrorLog errorLog)
        {
            DataTree = dataTree;
            StopKey = stopKey;
            ErrorLog = errorLog;
        }

        public DataTree DataTree { get; }

        public Transaction.StopKey StopKey { get; }

        public ErrorLog ErrorLog { get; }
    }
}
