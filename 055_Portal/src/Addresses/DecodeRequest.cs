/*
 * Request carrying one string code, plus inherited optional Version.
 */
namespace Portal.Addresses
{
    public class DecodeRequest : RequestWithVersion
    {
        public string Code { get; set; }
    }
}
