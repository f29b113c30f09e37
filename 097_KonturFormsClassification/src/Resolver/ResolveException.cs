/*
 * Exceptions the resolver throws: a general base, one for content no finder recognises, one when
 * no found form is in the allowed list, and one carrying a form id when the file's version date is
 * later than every known one.
 */
using System;

namespace Kontur.FormsClassification.Resolver
{
    public class ResolveException : Exception
    {
        public ResolveException()
        {

        }

        public ResolveException(string message) : base(message)
        {
        }
    }

    public class ResolveFailedException : ResolveException
    {
        public ResolveFailedException(string message) : base(message)
        {
        }
    }

    public class ResolveRestrictionException : ResolveException
    {
        public ResolveRestrictionException()
        {
        }
    }

    public class ResolveStatVersionException : ResolveException
    {
        public ResolveStatVersionException(int actualGFV)
        {
            ActualGFV = actualGFV;
        }

        public int ActualGFV { get; }
    }
}
