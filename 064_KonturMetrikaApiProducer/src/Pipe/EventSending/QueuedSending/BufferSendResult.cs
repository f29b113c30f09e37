/*
 * Sorts the outcome of sending one events buffer into a status that the queue sender acts on,
 * carrying the failure message when there is one.
 */
using Kontur.Metrika.ApiClient.Results;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending.QueuedSending;

internal class BufferSendResult
{
    public static BufferSendResult FromApiResult(ApiResult apiResult)
    {
        if (apiResult.IsSuccessful)
            return new BufferSendResult(BufferSendStatus.Sent);

        var responseCode = apiResult.ResponseCode;
        // Client errors that are not also network errors become InvalidCommunication, which the
        // queue sender drops without retrying; any other unsuccessful result is SendFailure, which
        // it retries.
        if (responseCode.IsClientError() &&
            !responseCode.IsNetworkError())
            return new BufferSendResult(BufferSendStatus.InvalidCommunication, apiResult.Failure.ErrorMessage);

        return new BufferSendResult(BufferSendStatus.SendFailure, apiResult.Failure.ErrorMessage);
    }

    private BufferSendResult(BufferSendStatus sendStatus, string errorMessage = null)
    {
        SendStatus = sendStatus;
        ErrorMessage = errorMessage;
    }

    public string ErrorMessage { get; }
    public BufferSendStatus SendStatus { get; }

    /// <summary>
    /// Shared instance with no message, returned when a buffer is too old to send.
    /// </summary>
    public static BufferSendResult ExpiredBuffer { get; } = new BufferSendResult(BufferSendStatus.BufferExpired);

    public enum BufferSendStatus
    {
        Sent,
        SendFailure,
        InvalidCommunication,
        BufferExpired
    }
}
