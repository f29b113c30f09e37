/*
 * Root of the checking types: it holds the qualified type name, the may-be-empty flag and, when
 * built from a schema node, that node itself. It also supplies default values and pass-everything
 * checks that subclasses override. Either constructor fills typeQName and canBeEmpty, but only the
 * schema-node constructor sets schemaTreeNode, which DefaultValue reads. The static helpers wrap
 * one result in a list, match patterns, and read child values by XPath, turning a
 * NullReferenceException into zero or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public abstract class BaseType
    {
        protected readonly string typeQName;
        protected readonly bool canBeEmpty;

        protected readonly SchemaTreeNode schemaTreeNode;

        public BaseType(SchemaTreeNode schemaTreeNode)
        {
            this.schemaTreeNode = schemaTreeNode;
            typeQName = schemaTreeNode.TypeOfNode;
            canBeEmpty = schemaTreeNode.CanBeEmpty;
        }

        public BaseType(TelnoVik.LIT.DOM.FastChecker.TypeDescription typeDescription)
        {
            typeQName = typeDescription.Name;
            canBeEmpty = typeDescription.CanBeEmpty;
        }

        /// <summary>
        /// Returns the schema default when one is given. Otherwise a required field gets the
        /// type-specific default, for example today's date for DateType or "0" for the decimal
        /// types, and an optional field gets the empty string.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                string value = schemaTreeNode.DefaultValue;

                if (value == null)
                {
                    if (!schemaTreeNode.CanBeEmpty)
                        return TypeSpecificDefaultValue;
                    value = ""; //для необязательный полей врз по умолчанию не ставится
                }
                return value;
            }
        }

        protected virtual String TypeSpecificDefaultValue
        {
            get { return String.Empty; }
        }

        public virtual List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            return CheckResults(new CheckResult());
        }

        public virtual List<CheckResult> Check(string value)
        {
            return CheckResults(new CheckResult());
        }

        protected static List<CheckResult> CheckResults(CheckResult result)
        {
            return new List<CheckResult>{result};
        }

        /// <summary>
        /// Regex.IsMatch finds a match anywhere in value, so a pattern must carry ^ and $ to test
        /// the whole string.
        /// </summary>
        protected static bool MatchRegExp(String value, String pattern)
        {
            return Regex.IsMatch(value, pattern);
        }

        /// <summary>
        /// A missing node, or any read that raises NullReferenceException, yields 0 instead of an
        /// error; the int and string variants below do the same with 0 and "".
        /// </summary>
        protected static decimal GetDecimalValueIfExists(DataTreeNode dataTreeNode, string xPath)
        {
            try
            {
            	return dataTreeNode.GetSingleNode(xPath).DecimalValue;
            }
            catch (NullReferenceException)
            {
                return Decimal.Zero;
            }
        }

        protected static Int32 GetIntValueIfExists(DataTreeNode dataTreeNode, string xPath)
        {
            try
            {
            	return dataTreeNode.GetSingleNode(xPath).IntValue;
            }
            catch (NullReferenceException)
            {
                return 0;
            }
        }

        protected static String GetValueIfExists(DataTreeNode dataTreeNode, string xPath)
        {
            try
            {
            	return dataTreeNode.GetSingleNode(xPath).Value;
            }
            catch (NullReferenceException)
            {
            	return "";
            }
        }
    }
}
