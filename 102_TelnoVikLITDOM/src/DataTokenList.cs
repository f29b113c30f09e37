/*
 * Holds requisite values by name for token producers and lets callers enumerate them as name/value
 * pairs.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelnoVik.LIT.DOM
{
    public abstract class DataTokenList : ITokenList, IEnumerable<KeyValuePair<string, string>>
    {
        protected Dictionary<string, string> tokenValues = new Dictionary<string, string>();
        private bool insertNextToken;

        public DataTokenList()
        {
            insertNextToken = true;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return tokenValues.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns true on the first call only and false on every later one.
        /// </summary>
        public bool InsertNextToken()
        {
            if(!insertNextToken)
                return false;
            insertNextToken = false;
            return true;
        }

        public string GetTokenValue(string tokenName)
        {
            // An unknown name gives null, not an exception.
            if(!tokenValues.ContainsKey(tokenName))
                return null;
            return tokenValues[tokenName];
        }
    }
}
