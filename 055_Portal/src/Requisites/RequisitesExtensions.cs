/*
 * Converts requisites to and from JSON through the shared serializer instance. Also checks for
 * legal or individual-organization keys and estimates a size.
 */
using System;
using System.Linq;
using Portal.Common;

namespace Portal.Requisites
{
    public static class RequisitesExtensions
    {
        public static Requisites GetRequisitesFromJsonString(this string jsonString)
        {
            return JsonSerializer.Instance.Deserialize<Requisites>(jsonString);
        }

        public static string ToJson(this Requisites requisites)
        {
            return JsonSerializer.Instance.Serialize<Requisites>(requisites);
        }

        public static bool ContainsLegalRequisites(this Requisites requisites)
        {
            // Returns true once any key is in the legal set. The set getter is called again for
            // each pair, and empty requisites give false.
            return requisites.Any(p => BaseRequisites.GetLegalOrganizationRequisites().Contains(p.Key));
        }

        public static bool ContainsIndividualRequisites(this Requisites requisites)
        {
            return requisites.Any(p => BaseRequisites.GetIndividualOrganizationRequisites().Contains(p.Key));
        }

        public static long GetStringsLength(this Requisites requisites)
        {
            long result = 0;
            foreach (var pair in requisites)
            {
                // Each pair adds both lengths plus 6, so the pair "a" to "bc" counts 1 + 2 + 6 =
                // 9; the running total is a long.
                result += pair.Key.Length + pair.Value.Length + 6;
            }

            return result;
        }
    }
}
