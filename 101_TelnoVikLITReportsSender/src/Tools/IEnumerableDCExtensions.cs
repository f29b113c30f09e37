/*
 * Extension that counts the DC items whose IsRead is false. A null sequence throws
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public static class IEnumerableDCExtensions
    {
        public static int GetUnreadCount([NotNull] this IEnumerable<DC> enumerable)
        {
            if (enumerable == null) throw new ArgumentNullException("enumerable");
            return enumerable.Where(dc => !dc.IsRead).Aggregate(0, (total, dc) => total + 1);
        }
    }
}
