/*
 * Attribute for fields that carries an HTTP status code; GetHttpResponseCode reads it back from
 * ErrorStatus members.
 */
using System;

namespace Portal.Common
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HttpResponseCodeAttribute : Attribute
	{
		public HttpResponseCodeAttribute(int statusCode)
		{
			StatusCode = statusCode;
		}

		public int StatusCode { get; }
	}
}
