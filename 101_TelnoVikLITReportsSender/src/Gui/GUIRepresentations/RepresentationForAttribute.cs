/*
 * Attribute that marks a representation class with the document type it serves, an optional DC
 * type, and whether subclasses of the document type are covered. The shorter constructors default
 * DC to null and the flag to false.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    /// <summary>
    /// AllowMultiple lets one class register for several document types. Inherited = false means a
    /// subclass of a representation must declare its own attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class RepresentationForAttribute : Attribute
    {
        public RepresentationForAttribute(Type document, Type dc, bool forInheritors)
        {
            Document = document;
            DC = dc;
            ForInheritors = forInheritors;
        }

        public RepresentationForAttribute(Type document, Type dc)
            : this(document, dc, false)
        {
        }

        public RepresentationForAttribute(Type document, bool forInheritors)
            : this(document, null, forInheritors)
        {
        }

        public RepresentationForAttribute(Type document)
            : this(document, null, false)
        {
        }

        public Type Document { get; private set; }
        public Type DC { get; private set; }
        public bool ForInheritors { get; private set; }
    }
}
