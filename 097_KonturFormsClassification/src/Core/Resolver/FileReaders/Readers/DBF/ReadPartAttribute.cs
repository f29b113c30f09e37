/*
 * Marker attribute that carries no data and may only be applied to fields.
 */
using System;

namespace Kontur.FormsClassification.Core.Resolver.FileReaders.Readers.DBF
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReadPartAttribute : Attribute
    {
    }
}
