/*
 * Prefixes the caller's message with the gfv, as in "Invalid GFV: 5. reason".
 */
using System;

namespace Kontur.FormsClassification.Exceptions;

[Serializable]
public class InvalidGFVException : Exception
{
    public InvalidGFVException(int gfv, string message) : base(string.Format("Invalid GFV: {0}. {1}", gfv, message))
    {
    }
}
