/*
 * PUT body carrying the new begin and end dates under the serializer's default property names.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

public class UpdateSubscriptionDatesDto
{
    [Required]
    public DateTime NewBeginDate { get; set; }

    [Required]
    public DateTime NewEndDate { get; set; }
}
