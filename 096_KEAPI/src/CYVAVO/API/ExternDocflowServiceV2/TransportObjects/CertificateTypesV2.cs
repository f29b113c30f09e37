/*
 * Holds the URN strings that name docflow certificate types. DocflowBuilder tags extra
 * certificates with Admin and UserGroup.
 */
using Newtonsoft.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public static class CertificateTypesV2
    {
        public static string Admin => "urn:docflow-certificate-type:admin";
        public static string UserGroup => "urn:docflow-certificate-type:user-group";
        public static string DirectorFromWarrant => "urn:docflow-certificate-type:director-from-warrant";
        public static string Employee => "urn:docflow-certificate-type:employee";
    }
}
