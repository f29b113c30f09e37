/*
 * Response of the need-update query: a single boolean flag.
 */
namespace Kontur.KELite.Api.Client.V1.NeedUpdate.POCOs
{
    public class NeedUpdateInfoDTO
    {
        public bool Flag { get; set; }
    }
}
