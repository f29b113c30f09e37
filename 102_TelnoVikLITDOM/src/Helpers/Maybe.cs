/*
 * Null-propagating extension methods for chaining calls on reference types. Each returns null, or
 * a given fallback, as soon as its input is null, and calls the delegate only for a non-null
 * input. A chain such as a.Unless(...).Return(...) therefore stops quietly at the first null.
 */
namespace TelnoVik.LIT.DOM.Helpers
{
    using System;

    public static class Maybe
    {
        public static TResult Return<TInput, TResult>(this TInput obj, Func<TInput, TResult> evaluator) where TInput : class where TResult : class
        {
            return obj == null ? null : evaluator(obj);
        }

        /// <summary>
        /// This overload returns failureValue instead of null, which also lets TResult be a value
        /// type.
        /// </summary>
        public static TResult Return<TInput, TResult>(this TInput obj, Func<TInput, TResult> evaluator, TResult failureValue) where TInput : class
        {
            return obj == null ? failureValue : evaluator(obj);
        }

        /// <summary>
        /// Keeps the object when the predicate holds; Unless below does the reverse.
        /// </summary>
        public static TInput If<TInput>(this TInput obj, Func<TInput, bool> evaluator) where TInput : class
        {
            if (obj == null)
                return null;
            return evaluator(obj) ? obj : null;
        }

        public static TInput Unless<TInput>(this TInput obj, Func<TInput, bool> evaluator) where TInput : class
        {
            if (obj == null)
                return null;
            return evaluator(obj) ? null : obj;
        }

        /// <summary>
        /// Runs the action for its side effect and hands back the same object so the chain can
        /// continue.
        /// </summary>
        public static TInput Do<TInput>(this TInput obj, Action<TInput> action) where TInput : class
        {
            if (obj == null)
                return null;
            action(obj);
            return obj;
        }
    }
}
