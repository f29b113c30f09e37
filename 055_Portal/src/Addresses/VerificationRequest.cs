/*
 * Request wrapping one structured Address, plus inherited optional Version.
 */
namespace Portal.Addresses
{
    public class VerificationRequest : RequestWithVersion
    {
        public Address Address { get; set; }
    }
}
