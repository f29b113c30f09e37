using System;

namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    /// <summary>
    /// A sale point where the customer collects in person, so it carries address, location and
    /// opening hours.
    /// </summary>
    public class AvailableExWorksSalePointDto
    {
        public Guid Id { get; set; }
        
        public string? Title { get; set; }
        
        public string? RegionCode { get; set; }

        public string? City { get; set; }
        
        public string? CityType { get; set; }
        
        public string? Address { get; set; }
        
        public string? ShortAddress { get; set; }
        
        public string[]? Emails { get; set; }
        
        public string[]? Phones { get; set; }
        
        public bool IsMain { get; set; }
        
        // Можно ли выбрать данный сейлпоинт в дальнейшем для самовывоза
        public bool IsPublished { get; set; }
        
        /// <summary>
        /// Null when the point has no stored coordinates. Decimal values avoid binary rounding of
        /// degrees.
        /// </summary>
        public ReadCoordinatesDto? Coordinates { get; set; }
        
        /// <summary>
        /// Строка, описывающая часы работы сета торговой точки
        /// </summary>
        public string? WorkTime { get; set; }
        
        /// <summary>
        /// Комментарий к графику работы торговой точки
        /// </summary>
        public string? WorkTimeComment { get; set; }
    }
}
