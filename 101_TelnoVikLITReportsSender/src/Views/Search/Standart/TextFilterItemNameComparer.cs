/*
 * Orders filter labels so anyItemName comes before every other string. All other pairs fall back
 * to culture-sensitive string.Compare.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public class TextFilterItemNameComparer : IComparer<string>
    {
        private readonly string anyItemName;

        public TextFilterItemNameComparer(string anyItemName)
        {
            this.anyItemName = anyItemName;
        }

        #region Implementation of IComparer<string>

        public int Compare(string x, string y)
        {
            if (x != null &&
                y != null)
            {
                if (x.Equals(anyItemName) && !y.Equals(anyItemName))
                {
                    return -1;
                }

                if (!x.Equals(anyItemName) && y.Equals(anyItemName))
                {
                    return 1;
                }
            }

            // Reached when either side is null, both equal anyItemName, or neither does.
            // string.Compare sorts null first.
            return string.Compare(x, y);
        }

        #endregion
    }
}
