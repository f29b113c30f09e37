/*
 * Holds the outcome of a retry loop: either a success carrying a result, or a failure whose result
 * is left at its default.
 */
using System.Diagnostics.CodeAnalysis;

using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Common.Helpers
{
    public readonly struct AttemptsResult<TResult>
    {
        /// <summary>
        /// Tells nullability analysis that Result is non-null once IsSuccess is true.
        /// </summary>
        [MemberNotNullWhen(true, nameof(Result))]
        public required bool IsSuccess { get; init; }

        [RequiredIf(nameof(IsSuccess), true)]
        public required TResult Result { get; init; }

        /// <summary>
        /// Any TResult converts implicitly into a success, which is how the retry loop returns its
        /// result directly.
        /// </summary>
        public static implicit operator AttemptsResult<TResult>(TResult result) => new()
            {
                IsSuccess = true,
                Result = result,
            };

        public static AttemptsResult<TResult> Fail() => new()
            {
                IsSuccess = false,
                Result = default!,
            };
    }
}
