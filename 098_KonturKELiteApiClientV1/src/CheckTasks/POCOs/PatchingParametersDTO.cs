/*
 * Optional patching options sent with a check request; it holds a single boolean flag.
 */
namespace Kontur.KELite.Api.Client.V1.CheckTasks.POCOs
{
    public class PatchingParametersDTO
    {
        public bool FnsPatchSigner { get; set; }
    }
}
