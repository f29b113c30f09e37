using System;

namespace KE.API.ExternApiService
{
    /// <summary>
    /// A failed call of the extern API; the cause is the inner exception.
    /// </summary>
    public class ExternApiException : ApplicationException
    {
        public ExternApiException(string message)
            : base(message)
        {
        }

        public ExternApiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Content could not be sent to the upload storage.
    /// </summary>
    public class UploadContentException : ExternApiException
    {
        public UploadContentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
