/*
 * Failure for a response whose code counts as a network error, not a client or server error.
 */
using System;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Results
{
    /// <summary>
    /// Ошибка, возникшая при отправке запроса
    /// </summary>
    public class NetworkFailure : IApiFailure
    {
        public NetworkFailure(ResponseCode responseCode)
        {
            // The constructor enforces this rule: callers must check IsNetworkError first, as
            // ApiResponse does, because any other code throws ArgumentException.
            if (!responseCode.IsNetworkError())
            {
                throw new ArgumentException("responseCode.IsNetworkError() should be true", nameof(responseCode));
            }

            ResponseCode = responseCode;
            ErrorMessage = $"Server respond with an error with status {responseCode} ({(int) responseCode})";
        }

        public ResponseCode ResponseCode { get; }
        public string ErrorMessage { get; }
    }
}
