/*
 * Statistics block of an organization: two code strings, Okpo and Togs.
 */
namespace Kontur.KELite.Api.Client.V1.Organizations.POCOs
{
    public class StatRequisites
    {
        public string Okpo { get; set; }
        public string Togs { get; set; }
    }
}
