/*
 * Fluent setup: each configuration call returns the repeater for chaining, and Run then invokes
 * the method and returns its result.
 */
using System;

namespace KE.API.Tools
{
    public interface IMethodRepeater
    {
        IMethodRepeater OnException(Predicate<Exception> exception);
        IMethodRepeater Repeat(int count);
        IMethodRepeater DoCancel(Predicate<Exception> doCancel);

        T Run<T>(Func<T> method);
    }
}
