/*
 * Turns requisites into tokens placed at the position NodesOrder gives each name, so DataScaner
 * yields them in schema order.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.DOM
{
    public class AllformsRequisitesScanner : DataScaner
    {
        public AllformsRequisitesScanner(
            DataTokenList formsDataTokenList,
            NodesOrder nodesOrder)
        {
            var tokensData = CreatePopulated<Token>(nodesOrder.Count);
            foreach(var pair in formsDataTokenList)
            {
                var name = pair.Key;
                var index = nodesOrder[name];
                // Names unknown to NodesOrder (index -1) are dropped. Slots with no requisite stay
                // null, and NextToken skips them.
                if(index >= 0 && index < tokensData.Count)
                    tokensData[index] = new Token(name, pair.Value, new InnerDataErrorSourceBuilder());
            }
            tokens = tokensData;
        }

        private static List<T> CreatePopulated<T>(int length)
        {
            // Capacity alone leaves Count at 0, so the slots are filled with defaults to allow
            // assignment by index.
            var result = new List<T>(length);
            for(var i = 0; i < length; ++i)
                result.Add(default(T));
            return result;
        }
    }
}
