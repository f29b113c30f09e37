/*
 * Turns a failed code-activation response into an exception, checking in order: no error body, the
 * exact throttling message, known CodeStatus values, an "Ok" status whose message mentions an
 * undelivered order package, and finally a generic Exception carrying the status and message.
 */
using TelnoVik.Talk.Billing.Client;
using TelnoVik.Talk.Billing.Client.Errors;
using TelnoVik.Talk.Billing.Exceptions;

namespace TelnoVik.Talk.Billing
{
    internal static class ExceptionExtensions
    {
        public static Exception MapToException(this BillingResponse<ActivationCodeError> response)
        {
            if (!response.IsHasError)
                return new InfrastructureBillingException();

            // The throttling text is compared exactly, case and punctuation included, and wins
            // over any CodeStatus.
            if (response.Error!.Message == TooManyRequestsMessage)
                return new TooManyActivationRequestsBillingException();

            switch (response.Error.CodeStatus)
            {
                case "NonExistent":
                    return new CodeNonExistentBillingException(response.Error.Code!);
                case "Expired":
                    return new CodeExpiredBillingException();
                case "NotPaid":
                    return new CodeNotPaidBillingException();
                case "WrongRecipient":
                    return new WrongRecipientBillingException();
            }

            if (response.Error.CodeStatus == "Ok")
            {
                // Мы игнорируем этот ответ стимовского бека, потому что он дублируется.
                if (response.Error.Message.Contains("Unable to deliver order package"))
                    return new WrongRecipientBillingException();
            }

            // Any status not matched above, including "Ok" with another message, ends here.
            return new Exception($"Неизвестный статус {response.Error?.CodeStatus}. Message {response.Error?.Message}");
        }

        private const string TooManyRequestsMessage = "Too many invalid requests. Please, try again later.";
    }
}
