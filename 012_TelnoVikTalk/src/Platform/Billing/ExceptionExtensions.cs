/*
 * Converts a failed activation-code response from the billing client into a specific exception for
 * callers to catch. The rate-limit message is checked before the status switch, so that error wins
 * whatever status comes with it.
 */
using System;

using TelnoVik.Talk.Platform.Billing.Client;
using TelnoVik.Talk.Platform.Billing.Exceptions;

namespace TelnoVik.Talk.Platform.Billing
{
    internal static class ExceptionExtensions
    {
#pragma warning disable RS0030 // Do not used banned APIs
        private const string TooManyRequestsMessage = "Too many invalid requests. Please, try again later.";

        public static Exception MapToException(this BillingResponse<Client.Errors.ActivationCodeError> response)
        {
            // A response without an error still yields an infrastructure exception, so the method
            // never returns null.
            if (!response.IsHasError)
                return new InfrastructureBillingException();

            if (response.Error.Message == TooManyRequestsMessage)
                return new TooManyActivationRequestsBillingException();

            switch (response.Error.CodeStatus)
            {
                case "NonExistent":
                    return new CodeNonExistentBillingException(response.Error.Code);

                case "Expired":
                    return new CodeExpiredBillingException();

                case "NotPaid":
                    return new CodeNotPaidBillingException();

                case "WrongRecipient":
                    return new WrongRecipientBillingException();

                case "Ok":
                    // An Ok status counts as a wrong recipient only when the message mentions an
                    // undeliverable order package; otherwise it drops to the generic exception
                    // below.
                    if (response.Error.Message.Contains("Unable to deliver order package"))
                        return new WrongRecipientBillingException();
                    break;
            }

            return new Exception("Неизвестный статус " + response.Error?.CodeStatus + ". Message " + response.Error?.Message);
        }
#pragma warning restore RS0030 // Do not used banned APIs
    }
}
