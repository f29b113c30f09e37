/*
 * Gathers HTTP header names as constants: general ones for domain origin, real client IP and relay
 * id, a nested group for authorization credentials, and a nested group for test identifiers. Being
 * const, the values are copied into each calling assembly at compile time, so changing one takes
 * effect in a caller only after that caller is rebuilt.
 */
namespace TelnoVik.Talk.Client.Common.Constant;

public static class TalkHttpHeader
{
    public const string DomainOriginHeader = "X-Domain-Origin";
    public const string IpAddressHeader = "X-Real-IP";
    public const string RelayId = "Relay-Id";

    public static class Authorization
    {
        public const string ApplicationAuthHeader = "X-Auth-Token";
        public const string KioskKeyAuthHeader = "X-Kiosk-Key";
        public const string KioskTokenAuthHeader = "X-Kiosk-Token";
        public const string KioskGadgetTokenAuthHeader = "X-Kiosk-Gadget-Token";
        public const string InternalApiKeyHeader = "X-API-Key";
        public const string KonturApiKeyHeader = "X-Kontur-Apikey";
        public const string PinCodeHeader = "X-Pin-Code";
        public const string EnterTicketHeader = "X-Enter-Ticket";
        public const string OtpAuthKeyHeader = "X-Otp-Auth-Key";
    }

    public static class Test
    {
        public const string DomainIdHeader = "TestDomainId";
        public const string TestIdHeader = "TestId";
    }
}
