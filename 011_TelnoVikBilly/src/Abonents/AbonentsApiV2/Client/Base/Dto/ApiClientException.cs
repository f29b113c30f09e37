/*
 * Exception raised when an unsuccessful API result is checked.
 */
using System;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;

public class ApiClientException : AggregateException
{
    public ApiClientException(string message) : base(message)
    {
    }
}
