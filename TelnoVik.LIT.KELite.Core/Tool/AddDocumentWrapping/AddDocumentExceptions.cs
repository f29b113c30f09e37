// TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping: what adding a document can end in besides success: an error (the
// document is not added) or a warning (it is added, with something for the user to put right).
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service;

namespace TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping
{
    /// <summary>Adding a document did not simply succeed: the message says what happened, the comment what to do.</summary>
    public abstract class AddDocumentException : Exception
    {
        protected AddDocumentException(string message, string comment, Exception innerException)
            : base(message, innerException)
        {
            Comment = comment;
        }

        /// <summary>What the user can do about it; null when there is no advice.</summary>
        public string Comment { get; }
    }

    /// <summary>The document was not added.</summary>
    public class AddDocumentErrorException : AddDocumentException
    {
        public AddDocumentErrorException(string message)
            : base(message, null, null)
        {
        }

        public AddDocumentErrorException(string message, string comment)
            : base(message, comment, null)
        {
        }

        public AddDocumentErrorException(string message, Exception innerException)
            : base(message, null, innerException)
        {
        }

        public AddDocumentErrorException(string message, string comment, Exception innerException)
            : base(message, comment, innerException)
        {
        }
    }

    public enum AddDocumentWarningType
    {
        /// <summary>None of the accounts has the organization the document is of.</summary>
        OrganizationIsMissing,
        /// <summary>The organization the document was given to does not fit it (its requisites differ from the document's).</summary>
        InvalidOrganization,
        /// <summary>The organization's registration number differs from the document's.</summary>
        WrongOrganizationRegNumber,
        /// <summary>Something else the document can be sent with.</summary>
        OtherNotCritical
    }

    /// <summary>
    /// The document was added, but something is to be put right before it is sent. The parameters say what it is
    /// about (the organization's INN and KPP, its id, its registration number).
    /// </summary>
    public class AddDocumentWarningException : AddDocumentException
    {
        private readonly IDictionary<AdditionExceptionParams, object> parameters;

        public AddDocumentWarningException(DCType dcType, AddDocumentWarningType warningType, string message, string comment = null,
                                           IDictionary<AdditionExceptionParams, object> parameters = null, Exception innerException = null)
            : base(message, comment, innerException)
        {
            DCType = dcType;
            WarningType = warningType;
            this.parameters = parameters == null
                                  ? new Dictionary<AdditionExceptionParams, object>()
                                  : new Dictionary<AdditionExceptionParams, object>(parameters);
        }

        /// <summary>The kind of docflow the document was added to.</summary>
        public DCType DCType { get; }

        public AddDocumentWarningType WarningType { get; }

        /// <summary>The parameter's value; the type's default when the warning has none or one of another type.</summary>
        public T FindParam<T>(AdditionExceptionParams param) => parameters.TryGetValue(param, out var value) && value is T typed ? typed : default(T);
    }
}
