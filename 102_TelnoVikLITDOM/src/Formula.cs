/*
 * Wraps an expression from a schema node and evaluates it against a data node with the tree's
 * Calculator and Settings. The expression comes from the formula attribute, or from the schema
 * node's Value when that attribute is empty. Construction throws when the schema node is null or
 * both sources are empty. Evaluation failures are not thrown: they become errors on the data node
 * at the schema's error_level, and the result is null. Subclasses cast the result to the shape
 * they need.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class Formula
    {
        readonly string formula;
        readonly ErrorLevel errorLevel;
        protected string formulaDescription;

        public Formula(SchemaTreeNode schemaTreeNode)
        {
            if (schemaTreeNode == null)
                throw new ArgumentException("Попытка прочитать формулу узла описания, но ее там нет!");
            formula = schemaTreeNode.GetAttribute("formula");
            if ("" == formula)
                formula = schemaTreeNode.Value;
            if ("" == formula)
                throw new Exception("Атрибут formula обязателен");
            formulaDescription = schemaTreeNode.GetAttribute("description");
            errorLevel = ErrorLevel.Parse(schemaTreeNode.GetAttribute("error_level"));
        }

        /// <summary>
        /// An empty description is replaced by a fixed placeholder in error messages.
        /// </summary>
        protected string FormulaFriendlyDescription => formulaDescription.Length == 0 ? "Описание ошибки отсутствует" : formulaDescription;

        [CanBeNull]
        public object Calculate(DataTreeNode dataTreeNode)
        {
            try
            {
                var dataTree = dataTreeNode.DataTree;
                return dataTree.Calculator.Calculate(dataTreeNode, null, dataTree.Settings, formula);
            }
            catch (TypeMismatchException ex)
            {
                AddError(dataTreeNode, FormulaFriendlyDescription + ": " + ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                AddError(dataTreeNode, "Не вычислилось выражение '" + FormulaFriendlyDescription + "': " + ex.Message);
                return null;
            }
        }

        protected void AddError(DataTreeNode dataTreeNode, string errorDescription)
        {
            dataTreeNode.AddError(errorDescription, errorLevel);
        }
    }
}
