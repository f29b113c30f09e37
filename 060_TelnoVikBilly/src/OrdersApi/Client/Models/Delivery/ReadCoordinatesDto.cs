/*
 * Latitude and longitude of a sale point, held as decimal.
 */
namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    public class ReadCoordinatesDto
    {
        public decimal Latitude { get; set; }
        
        public decimal Longitude { get; set; }
    }
}
