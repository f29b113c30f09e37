/*
 * Finds requisite keys that name a certificates scope.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Portal.Requisites
{
    public static class RequisitesBaseExtensions
    {
        public static IEnumerable<string> GetCertificateTumbprintsScopes(this Common.RequisitesBase requisites)
        {
            // The pattern is unanchored: "scope/app-1.x/certificates" matches, and so does any key
            // that contains it.
            var regex = new Regex(@"scope/[\w\-\.]*/certificates", RegexOptions.Compiled);
            return requisites.Keys.Where(key => regex.IsMatch(key));
        }
    }
}
