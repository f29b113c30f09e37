/*
 * Checks that each key starts with "base/", "extend/" or the given scope followed by "/". When any
 * key fails, it builds an error message that lists the distinct failing keys.
 */
using System.Collections.Generic;
using System.Linq;

namespace Portal.BillingAccounts
{
    internal class ScopeValidator
    {
        public ScopeValidator(IList<string> keys, string scope)
        {
            this.scope = scope + "/";
            KeysAreValid = keys.All(Valid);
            if (!KeysAreValid)
            {
                var incorrectKeys = keys.Where(key => !Valid(key)).Distinct();
                ErrorMessage = $"Keys have invalid scopes: {string.Join(",", incorrectKeys)}.";
            }
        }

        public bool KeysAreValid { get; }
        public string ErrorMessage { get; }

        private bool Valid(string key)
        {
            // Only the scope prefix is compared case-insensitively: for scope "myscope",
            // "MyScope/x" passes, but "Base/x" fails.
            return key.StartsWith("base/") || key.StartsWith("extend/") || key.StartsWith(scope, System.StringComparison.OrdinalIgnoreCase);
        }

        private readonly string scope;
    }
}
