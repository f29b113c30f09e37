/*
 * Serves a token list that subclasses fill in their constructors. index only moves forward, null
 * slots are skipped, and once the list is exhausted every call yields Token.EOF.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class DataScaner : IScaner
    {
        protected List<Token> tokens = new List<Token>();
        protected int index;

        public Token NextToken()
        {
            while(index < tokens.Count)
            {
                if(tokens[index] != null)
                    return tokens[index++];
                ++index;
            }
            return Token.EOF;
        }

        protected static string GetRequisite(XmlElement formElement, string requisiteName)
        {
            // Finds the req child whose name attribute equals the requisite; a missing one throws
            // rather than yielding an empty value.
            var result = (XmlElement)formElement.SelectSingleNode(string.Format(@"req[@name='{0}']", requisiteName));
            if(result == null)
                throw new InvalidOperationException("Реквизит '" + requisiteName + "' отсутствует в данных пользователя");
            return result.GetAttribute("value");
        }
    }
}
