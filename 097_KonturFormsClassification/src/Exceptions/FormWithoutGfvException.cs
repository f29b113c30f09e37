/*
 * Narrows InvalidOperationException with a message-only constructor plus the protected
 * serialization constructor that the Serializable attribute pairs with.
 */
using System;
using System.Runtime.Serialization;

namespace Kontur.FormsClassification.Exceptions;

[Serializable]
public class FormWithoutGfvException : InvalidOperationException
{
    public FormWithoutGfvException(string message)
        : base(message)
    {
    }

    protected FormWithoutGfvException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
