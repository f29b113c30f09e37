/*
 * Batch form of DecodeRequest: string codes plus inherited optional Version.
 */
namespace Portal.Addresses
{
    public class DecodePackRequest : RequestWithVersion
    {
        public string[] Codes { get; set; }
    }
}
