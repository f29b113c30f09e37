/*
 * Raised when a stored string cannot be converted to its type's value.
 */
using System;

namespace TelnoVik.LIT.DOM
{
	public class TypeMismatchException : ApplicationException
	{
		public TypeMismatchException(string description)
			: base(description)
		{
		}
	}
}
