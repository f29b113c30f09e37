/*
 * Reads the current user's proxy configuration through WinHttpGetIEProxyConfigForCurrentUser and
 * turns it into a WebProxy for a given request address. The constructor splits the Proxy string on
 * ';' and parses each entry as an optional "scheme=" followed by host:port. An entry without a
 * scheme becomes one proxy for all schemes; entries with a scheme go into a per-scheme map. The
 * bypass list is split the same way, and the "<local>" marker is pulled out as a flag. GetWebProxy
 * picks the matching proxy and turns each bypass wildcard into a regular expression.
 */
using Proxy = KE.API.Tools.Proxy;

namespace KE.API.Tools
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Net;
	using System.Runtime.InteropServices;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Настройки прокси сервера для Internet Explorer
	/// </summary>
	public class IEProxySettings
	{
		[DllImport("Winhttp.dll", SetLastError = true)]
		private static extern bool WinHttpGetIEProxyConfigForCurrentUser(ref WINHTTP_CURRENT_USER_IE_PROXY_CONFIG proxyInfo);
		
		private readonly bool bypassProxyOnLocal;
		private readonly string[] bypassList;
		/// <summary>
		/// Set by an entry that has no scheme prefix. Once set, it takes priority over every
		/// per-scheme entry, and a later entry of that kind replaces an earlier one.
		/// </summary>
		private Proxy signleProxy;

		public IEProxySettings() : this(GetIEProxySettings())
		{
		}

		private readonly Dictionary<string, Proxy> proxyBySchema = new Dictionary<string, Proxy>();

		public IEProxySettings(WINHTTP_CURRENT_USER_IE_PROXY_CONFIG ieProxySettings)
		{
			var ieProxiesList = ieProxySettings.Proxy ?? string.Empty;
			ParseProxiesList(ieProxiesList);
			var byPassString = ieProxySettings.ProxyBypassList ?? string.Empty;
			var bypassListRaw = ieProxySettings.ProxyBypassList != null ? byPassString.Split(';') : new string[0];
			bypassListRaw = TrimElements(bypassListRaw);
			// Example: the bypass string "host1; <local> ;*.lan" gives bypassList {"host1",
			// "*.lan"} and sets bypassProxyOnLocal to true.
			bypassList = Array.FindAll(bypassListRaw, host => host != "<local>" && host != string.Empty);
			bypassProxyOnLocal = Array.IndexOf(bypassListRaw, "<local>") >= 0;
		}
		
		private Proxy FindProxyHostAndPortByUriSchema(string schema)
		{
			if (signleProxy != null)
				return signleProxy;
		       		
			return proxyBySchema.ContainsKey(schema) 
				? proxyBySchema[schema]
				: null;
		}

		public WebProxy GetWebProxy(Uri uri)
		{
			var proxy = FindProxyHostAndPortByUriSchema(uri.Scheme);
			if (proxy == null)
				return new WebProxy();
			
			return CreateWebProxy(proxy);
		}

		public static Proxy ParseProxy(string proxyAsString)
		{
			// "https=proxy:8080" gives scheme "https", host "proxy" and port 8080, while
			// "proxy:8080" leaves the scheme empty. The greedy host group takes everything up to
			// the last colon, and a non-numeric port returns null, so the entry is skipped.
			var match = regex.Match(proxyAsString);
			if (!match.Success)
				return null;
			int port;
			if (!int.TryParse(match.Groups["port"].Value, out port))
				return null;
			var host = match.Groups["host"].Value;
			var schema = match.Groups["scheme"].Value;
			return new Proxy(host, port, schema);
		}

		private static string[] TrimElements(string[] elements)
		{
			return Array.ConvertAll(elements, input => input.Trim());
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct WINHTTP_CURRENT_USER_IE_PROXY_CONFIG
		{
			public bool AutoDetect;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string AutoConfigUrl;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string Proxy;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string ProxyBypassList;
		} 

		private static WINHTTP_CURRENT_USER_IE_PROXY_CONFIG GetIEProxySettings()
		{
			WINHTTP_CURRENT_USER_IE_PROXY_CONFIG proxyConfig = new WINHTTP_CURRENT_USER_IE_PROXY_CONFIG();
			// A false return becomes an ApplicationException that wraps a Win32Exception, which
			// carries the last Win32 error recorded because SetLastError is on.
			if (!WinHttpGetIEProxyConfigForCurrentUser(ref proxyConfig))
				throw new ApplicationException("Не удается получить настройки прокси сервера из Internet Explorer", new Win32Exception());
			return proxyConfig;
		}

		private WebProxy CreateWebProxy(Proxy proxy)
		{
			return new WebProxy(proxy.Host, proxy.Port)
				{
					BypassProxyOnLocal = bypassProxyOnLocal,
					BypassList = Array.ConvertAll(bypassList, RegexFromWildCard)
				};
		}

		private static readonly Regex regex = new Regex("^((?<scheme>.+)=)?(?<host>.+):(?<port>.+)$", RegexOptions.Compiled);

		/// <summary>
		/// Escapes the entry, then turns each escaped '*' back into '.*', so "*.lan" becomes the
		/// pattern ".*\.lan".
		/// </summary>
		private static string RegexFromWildCard(string wildcard)
		{
			return Regex.Escape(wildcard)
				.Replace(@"\*", ".*");
		}

		private void ParseProxiesList(string ieProxiesList)
		{
			foreach (var ieProxy in TrimElements(ieProxiesList.Split(';')))
			{
				var proxy = ParseProxy(ieProxy);
				if (proxy == null)
					continue;
				if (proxy.Scheme == string.Empty)
				{
					signleProxy = proxy;
					continue;
				}
				// Dictionary.Add throws ArgumentException if the same scheme appears twice, and
				// that exception leaves the constructor.
				proxyBySchema.Add(proxy.Scheme, proxy);
			}
		}
	}
}
