/*
 * Describes a sale point of a partner that delivers by courier; unlike the ex-works sale point it
 * carries no address, coordinates or working hours, only contact and region data.
 */
using System;

namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    public class AvailableCourierSalePointDto
    {
        public Guid Id { get; set; }
        
        public string? Title { get; set; }
        
        public string? RegionCode { get; set; }

        public string? City { get; set; }
        
        public string? CityType { get; set; }
        
        public string[]? Emails { get; set; }
        
        public string[]? Phones { get; set; }
        
        public bool IsMain { get; set; }
        
        // Можно ли выбрать данный сейлпоинт в дальнейшем для самовывоза
        public bool IsPublished { get; set; }
    }
}
