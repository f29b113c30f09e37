/*
 * Fixed URN strings naming certificate types, exposed as read-only static properties.
 */
namespace KE.API.TransportObjects
{
    public static class CertificateTypesV1
    {
        public static string Admin => "urn:certificate-type:admin";
        public static string UserGroup => "urn:certificate-type:user-group";
        public static string DirectorFromWarrant => "urn:certificate-type:director-from-warrant";
        public static string Employee => "urn:certificate-type:employee";
    }
}
