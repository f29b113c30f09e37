/*
 * Keeps the lexeme-to-schema-node map the parser uses to recognise tokens. It is loaded by walking
 * a schema subtree and keeping only nodes of the table's category or Common. Child nodes holding
 * an io/ambiguity element are set aside as Ambiguity records. Once their dependency tokens are
 * buffered, ResolveAmbiguity evaluates the node's formula and, if it is true, loads that subtree.
 * RemoveTokens undoes loading and closes any opened ambiguities below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class TokensTable
	{
		private readonly Category category;
		/// <summary>
		/// Each lexeme can appear only once, because Dictionary.Add throws on a duplicate key.
		/// </summary>
		private readonly Dictionary<string, SchemaTreeNode> tokens = new Dictionary<string, SchemaTreeNode>();
		/// <summary>
		/// Ambiguous child nodes, each with its dependency list and open flag.
		/// </summary>
		private readonly Dictionary<SchemaTreeNode, Ambiguity> ambiguities = new Dictionary<SchemaTreeNode, Ambiguity>();

		public TokensTable(Category category)
		{
			this.category = category;
		}

		public void AddTokens(SchemaTreeNode schemaTreeNode)
		{
			// A node outside the category is skipped together with its whole subtree.
			if(!NeedLoad(schemaTreeNode))
				return;

			foreach(var lexeme in schemaTreeNode.GetNodeList("io")
				.Where(NeedLoad)
				.Select(ioNode => ioNode.GetAttribute("lexeme"))
				.Where(lexeme => lexeme != ""))
				tokens.Add(lexeme, schemaTreeNode);

			foreach(var node in schemaTreeNode.GetNodeList("node"))
			{
				var ambiguityNode = node.GetSingleNode("io/ambiguity");
				// Recursion stops at ambiguous nodes; their subtrees are loaded only when
				// resolved.
				if(ambiguityNode == null)
					AddTokens(node);
				else
					ambiguities.Add(node, new Ambiguity(ambiguityNode));
			}
		}

		public void RemoveTokens(SchemaTreeNode schemaTreeNode)
		{
			if(!NeedLoad(schemaTreeNode))
				return;

			// Only io nodes carrying a lexeme attribute are removed; Remove ignores lexemes that
			// are not present.
			foreach(var ioNode in schemaTreeNode.GetNodeList("io[@lexeme]").Where(NeedLoad))
				tokens.Remove(ioNode.GetAttribute("lexeme"));

			foreach(var node in schemaTreeNode.GetNodeList("node"))
				if(node.GetSingleNode("io/ambiguity") == null)
					RemoveTokens(node);
				else
				{
					// Removes the lexemes of an opened subtree before its record is dropped.
					CloseIfAmbiguityWasOpened(node);
					ambiguities.Remove(node);
				}
		}

		public SchemaTreeNode FindTreeNode(Token token)
		{
			return tokens.ContainsKey(token.Name) ? tokens[token.Name] : null;
		}

		public bool IsAmbiguity(SchemaTreeNode keySchemaTreeNode)
		{
			return ambiguities.ContainsKey(keySchemaTreeNode);
		}

		public void ResolveAmbiguity(TokenBuffer tokenBuffer, Settings settings, Calculator calculator)
		{
			// задача: фильтр может разобрать данные и построить контейнер до строки, не зная о том, какое определение использовать -
			// DataFileName или ActivityStatistics; но, когда данные уже есть, можно разрешить неоднозначность, вычислив специфицированную
			// в схеме формулу
			var opened = false;
			// ToList takes a snapshot, since AddTokens can add ambiguity entries during the loop.
			foreach(var item in ambiguities.ToList())
			{
				var keySchemaTreeNode = item.Key;
				var ambiguity = item.Value;
				// Skipped while the entry is open or while any dependency token is missing from
				// the buffer.
				if(!ambiguity.CanResolve(tokenBuffer))
					continue;

				var formula = keySchemaTreeNode.GetSingleNode("io/ambiguity").GetAttribute("formula");
				var conditionResult = calculator.Calculate(null, tokenBuffer, null, formula);

				try
				{
					// The cast throws if the formula does not yield a bool; the catch below
					// reports the node path.
					if((bool)conditionResult)
					{
						// The loop runs over a snapshot; nested ambiguities added here are
						// evaluated by the repeated call below.
						AddTokens(keySchemaTreeNode);
						ambiguity.IsOpen = true;
						opened = true;
					}
				}
				catch(InvalidCastException ex)
				{
					var sb = new StringBuilder();
					// Builds the path from the root down, e.g. "root/section/row/".
					for(var schemaTreeNode = keySchemaTreeNode; schemaTreeNode != null; schemaTreeNode = schemaTreeNode.Parent)
						sb.Insert(0, schemaTreeNode.Name + "/");
					throw new InvalidOperationException("Ошибка вычисления формулы разрешения неоднозначности:" +
						"\n Узел схемы: " +sb, ex);
				}
			}
			if(opened)
				ResolveAmbiguity(tokenBuffer, settings, calculator);
		}

		/// <summary>
		/// Throws KeyNotFoundException for a node that is not recorded as ambiguous, so check
		/// IsAmbiguity first.
		/// </summary>
		public bool CanResolve(SchemaTreeNode keySchemaTreeNode, TokenBuffer tokenBuffer)
		{
			return ambiguities[keySchemaTreeNode].CanResolve(tokenBuffer);
		}

		public void CloseIfAmbiguityWasOpened(SchemaTreeNode schemaTreeNode)
		{
			if(!ambiguities.ContainsKey(schemaTreeNode))
				return;
			var ambiguity = ambiguities[schemaTreeNode];
			if(!ambiguity.IsOpen)
				return;
			// Removes the lexemes loaded when the ambiguity opened, after which it may resolve
			// again.
			RemoveTokens(schemaTreeNode);
			ambiguity.IsOpen = false;
		}

		private bool NeedLoad(SchemaTreeNode schemaTreeNode)
		{
			var categoryCandidate = schemaTreeNode.Category;
			return categoryCandidate == category || categoryCandidate == Category.Common;
		}

		private class Ambiguity
		{
			/// <summary>
			/// Names of tokens that must have values in the buffer before the formula may be
			/// evaluated.
			/// </summary>
			private readonly List<string> depends = new List<string>();

			public Ambiguity(SchemaTreeNode ambiguityNode)
			{
				foreach(var depend in ambiguityNode
					.GetNodeList("depends")
					.Select(dependNode => dependNode.GetAttribute("value")))
				{
					// Every depends element needs a non-empty value attribute, or construction
					// fails and names the parent node.
					if(string.IsNullOrEmpty(depend))
						throw new InvalidOperationException("Absent depend value in ambiguity node '" + ambiguityNode.Parent.GetAttribute("name") + "'");
					else
						depends.Add(depend);
				}
			}

			public bool IsOpen { get; set; }

			public bool CanResolve(TokenBuffer tokenBuffer)
			{
				// An opened ambiguity cannot resolve again until it is closed.
				return !IsOpen && depends.All(tokenName => tokenBuffer.GetTokenValue(tokenName) != null);
			}
		}
	}
}
