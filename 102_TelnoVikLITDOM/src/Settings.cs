/*
 * Serializable key-value bag whose keys compare case-insensitively under the current culture; like
 * any Hashtable, it reads a missing key as null.
 */
using System;
using System.Collections;

namespace TelnoVik.LIT.DOM
{
	[Serializable]
	public class Settings
	{
		public object this[string key] {
			get
			{
				return values[key];
			}
			set
			{
				values[key] = value;
			}
		}

		public void Remove(string key)
		{
			if(values.ContainsKey(key))
				values.Remove(key);
		}

		private readonly Hashtable values = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
	}
}
