/*
 * Maps an ErrorStatus value to an HTTP status code by reading the HttpResponseCodeAttribute on the
 * member named by the value's ToString text. A value with no matching member, or a member without
 * the attribute, throws.
 */
using System;

namespace Portal.Common
{
	public static class ErrorStatusExtension
	{
		public static int GetHttpResponseCode(this ErrorStatus value)
		{
			var memberInfos = value.GetType().GetMember(value.ToString());

			if (memberInfos.Length > 0)
			{
				var attributes = memberInfos[0].GetCustomAttributes(typeof(HttpResponseCodeAttribute), false);

				if (attributes.Length > 0)
				{
					return ((HttpResponseCodeAttribute)attributes[0]).StatusCode;
				}
			}

			throw new Exception($"Не найдено значение response code для '{value}'");
		}
	}
}
