/*
 * Contract resolver that camel-cases property names, except where a JsonProperty attribute gives
 * an explicit name, which is kept exactly as written.
 */
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Portal.Common
{
	public class CamelCase : CamelCasePropertyNamesContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			// The base resolver also camel-cases explicit names, so PropertyName "StartDate" would
			// become "startDate"; the lines below put the attribute's exact text back.
			var property = base.CreateProperty(member, memberSerialization);
			var attributes = member.GetCustomAttributes(typeof(JsonPropertyAttribute), true);
			if (attributes.Any())
			{
				var jsonPropertyAttribute = attributes[0] as JsonPropertyAttribute;
				if (property.PropertyName != null && !string.IsNullOrEmpty(jsonPropertyAttribute.PropertyName))
					property.PropertyName = jsonPropertyAttribute.PropertyName;
			}

			return property;
		}
	}
}
