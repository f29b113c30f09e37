using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Backyard.Extensions.Validation
{
    /// <summary>
    /// Represents composite validation results held together by a main results validation result instance.
    /// </summary>
    public sealed class CompositeValidationResult : ValidationResult
    {
        /// <summary>
        /// Gets a list of validation results that indicates the success or failure of a validation.
        /// </summary>
        public IReadOnlyCollection<ValidationResult> Results => _results;

        /// <summary>
        /// The internal list of child validation results.
        /// </summary>
        private readonly List<ValidationResult> _results = [];

        /// <summary>
        /// Initializes a new instance of <see cref="CompositeValidationResult"/>.
        /// </summary>
        /// <param name="errorMessage">The error message that explains the reason for the validation error.</param>
        public CompositeValidationResult(string errorMessage) : base(errorMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CompositeValidationResult"/>.
        /// </summary>
        /// <param name="errorMessage">The error message that explains the reason for the validation error.</param>
        /// <param name="memberNames">The names of the members that cause the validation error.</param>
        public CompositeValidationResult(string errorMessage, IEnumerable<string>? memberNames) : base(errorMessage, memberNames)
        {
        }

        /// <summary>
        /// Adds a child validation result to this composite instance.
        /// </summary>
        /// <param name="validationResult">The child validation result to add.</param>
        public void AddResult(ValidationResult validationResult)
        {
            // Results is a read-only view over this same list, so results added later show through
            // it. Children are kept in the order added, and duplicates are kept. The composite's
            // own message and member names come only from the constructor, and adding children
            // never changes them.
            _results.Add(validationResult);
        }
    }
}
