/*
 * Json.NET converter that writes an IPAddress as a string and an array or list of them as a string
 * array, then parses them back. CanConvert accepts only those three exact types, and ReadJson and
 * WriteJson dispatch on the same three cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Portal.Common
{
	public class IpAddressConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
		{
			switch(value)
			{
				case IPAddress address:
					SerializeAddress(address).WriteTo(writer);
					break;

				case IPAddress[] addresses:
					SerializeAddresses(addresses).WriteTo(writer);
					break;

				case List<IPAddress> addressList:
					SerializeAddresses(addressList).WriteTo(writer);
					break;

				default:
					throw new ArgumentException("Value is not serializable address", nameof(value));
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
		{
			if (objectType == typeof(IPAddress))
				return DeserializeAddress(JToken.Load(reader));

			// For collections, each child token of the loaded array is parsed in turn, and one bad
			// entry fails the whole read.
			if (objectType == typeof(IPAddress[]))
				return JToken.Load(reader).Select(DeserializeAddress).ToArray();

			if (objectType == typeof(List<IPAddress>))
				return JToken.Load(reader).Select(DeserializeAddress).ToList();

			throw new ArgumentException("Type is not deserializable", nameof(objectType));
		}

		public override bool CanConvert(Type objectType)
		{
			// Only exact types match, so subclasses and other collection types such as
			// IEnumerable<IPAddress> are not handled.
			return objectType == typeof(IPAddress)
				|| objectType == typeof(IPAddress[])
				|| objectType == typeof(List<IPAddress>);
		}

		private static JToken SerializeAddress(IPAddress ipAddress)
		{
			return JToken.FromObject(ipAddress.ToString());
		}

		private static JToken SerializeAddresses(IEnumerable<IPAddress> ipAddresses)
		{
			return JToken.FromObject(ipAddresses.Select(i => i.ToString()).ToArray());
		}

		private static IPAddress DeserializeAddress(JToken token)
		{
			// Parses the token's text; anything IPAddress.TryParse rejects raises FormatException
			// instead of yielding null.
			if(!IPAddress.TryParse(token.ToString(), out var ipAddress))
				throw new FormatException("Deserialized address is invalid");

			return ipAddress;
		}
	}
}
