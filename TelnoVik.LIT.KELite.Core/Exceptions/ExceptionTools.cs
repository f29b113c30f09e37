// TelnoVik.LIT.KELite.Core.Exceptions: reading an error that reached the top of the program.
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace TelnoVik.LIT.KELite.Core.Exceptions
{
    public class InnerExceptionFinder
    {
        /// <summary>The exception itself or the first of its inner ones (aggregates searched too) of the type; null when none is.</summary>
        public TException FindFirst<TException>(Exception exception) where TException : Exception
        {
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (current is TException found) return found;
                if (current is AggregateException aggregate)
                    return aggregate.InnerExceptions.Select(FindFirst<TException>).FirstOrDefault(e => e != null);
            }
            return null;
        }
    }

    public class ReflectionTypeLoadExceptionTool
    {
        /// <summary>The messages of the loader errors, one a line, each once; empty for no exception.</summary>
        public string ConvertLoaderExceptionsToString(ReflectionTypeLoadException exception)
        {
            if (exception?.LoaderExceptions == null) return "";
            var builder = new StringBuilder();
            foreach (var message in exception.LoaderExceptions.Where(e => e != null).Select(e => e.Message).Distinct())
                builder.AppendLine(message);
            return builder.ToString();
        }
    }
}
