/*
 * Reports a gfv with no known form, taking either a number or raw text and producing the same
 * message shape. DocTypeResolver catches it to fall back to an empty map.
 */
using System;
using System.Runtime.Serialization;

namespace Kontur.FormsClassification.Exceptions;

[Serializable]
public class UnknownGFVException : Exception
{
    public UnknownGFVException(int gfv)
        : base($"Can't define form by gfv '{gfv}'")
    {
    }

    public UnknownGFVException(string gfvString)
        : base("Can't define form by gfv '" + gfvString + "'")
    {
    }

    protected UnknownGFVException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
