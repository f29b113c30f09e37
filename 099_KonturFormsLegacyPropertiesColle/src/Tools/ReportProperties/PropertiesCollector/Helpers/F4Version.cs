/*
 * Turns dotted version strings into integer arrays and orders two arrays part by part, returning
 * -1, 0 or 1 like a comparer.
 */
using System;
using System.Linq;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
	public static class F4Version
	{
		public static int[] Parse(string version)
		{
			// Empty segments are dropped and non-numeric ones become 0, so "1..x.3" gives [1, 0,
			// 3].
			return version.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries).Select(x =>
				{
					int val;
					return int.TryParse(x, out val) ? val : 0;
				}).ToArray();
		}

		public static int Compare(int[] a, int[] b)
		{
			var max = Math.Min(a.Length, b.Length);
			for (var i = 0; i < max; i++)
			{
				if (a[i] < b[i])
					return -1;
				if (a[i] > b[i])
					return 1;
			}
			// Extra trailing parts count only when non-zero, so [1, 2] equals [1, 2, 0] but is
			// less than [1, 2, 1].
			if (a.Length < b.Length)
			{
				for (var i = max; i < b.Length; i++)
				{
					if (b[i] != 0)
						return -1;
				}
			}
			else if (a.Length > b.Length)
			{
				for (var i = max; i < a.Length; i++)
				{
					if (a[i] != 0)
						return 1;
				}
			}
			return 0;
		}
	}
}
