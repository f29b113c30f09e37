/*
 * Converts organisation types between the OrgTypes flags, a 1 to 4 code, four booleans and a
 * four-character bit string. The bit-string functions write in the order Russian, Private,
 * Foreign, Bank and read the first character as the lowest bit.
 */
using System;

namespace Kontur.FormsClassification.Tools
{
    public static class OrgTypesUtils
    {
        public static OrgTypes Covert1234ToOrgTypes(int organizationType)
        {
            OrgTypes result = OrgTypes.None;
            // Only codes 1 to 4 map to a single type. Any other code, including 0, stays None.
            switch (organizationType)
            {
                case 1:
                    result = OrgTypes.Russian;
                    break;
                case 2:
                    result = OrgTypes.Private;
                    break;
                case 3:
                    result = OrgTypes.Foreign;
                    break;
                case 4:
                    result = OrgTypes.Bank;
                    break;
            }

            return result;
        }

        public static OrgTypes ConvertBoolsToOrgTypes(bool rus, bool priv, bool frg, bool bank)
        {
            // Each true flag adds its type, so four false values give None.
            return (rus ? OrgTypes.Russian : OrgTypes.None) |
                   (priv ? OrgTypes.Private : OrgTypes.None) |
                   (frg ? OrgTypes.Foreign : OrgTypes.None) |
                   (bank ? OrgTypes.Bank : OrgTypes.None);
        }

        public static void CovertOrgTypesToBools(
            OrgTypes orgTypes,
            out bool rus,
            out bool priv,
            out bool frg,
            out bool bank)
        {
            // Each flag is true only when its whole bit pattern is present in orgTypes.
            rus = (orgTypes & OrgTypes.Russian) == OrgTypes.Russian;
            priv = (orgTypes & OrgTypes.Private) == OrgTypes.Private;
            frg = (orgTypes & OrgTypes.Foreign) == OrgTypes.Foreign;
            bank = (orgTypes & OrgTypes.Bank) == OrgTypes.Bank;
        }

        public static string CovertOrgTypesToBitString(OrgTypes orgTypes)
        {
            CovertOrgTypesToBools(orgTypes, out var rus, out var priv, out var frg, out var bank);
            // Russian and Bank together give '1001'.
            return (rus ? "1" : "0") + (priv ? "1" : "0") + (frg ? "1" : "0") + (bank ? "1" : "0");
        }

        public static OrgTypes ConvertBitStringToOrgTypes(string orgTypesBitString)
        {
            if (string.IsNullOrEmpty(orgTypesBitString))
                return OrgTypes.None;

            // The string is reversed before base-2 parsing, so '1100' becomes '0011', which is
            // value 3. Convert.ToInt32 throws on characters other than 0 and 1.
            return
                (OrgTypes)Convert.ToInt32(
                    ReverseBitString(orgTypesBitString),
                    2);
        }

        private static string ReverseBitString(string s)
        {
            var charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
    }
}
