/*
 * Batch form of VerificationRequest: several Address objects plus inherited Version.
 */
namespace Portal.Addresses
{
    public class VerificationPackRequest : RequestWithVersion
    {
        public Address[] Addresses { get; set; }
    }
}
