using System;

namespace Portal.Client.Base.Attributes
{
    /// <summary>
    /// Marks a request member that is sent in the body.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class BodyFieldAttribute : Attribute
    {
    }
}
