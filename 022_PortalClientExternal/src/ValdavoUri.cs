namespace Portal.Client.External
{
    /// <summary>
    /// Gateway addresses for the test, production and partner environments, meant for the
    /// constructor's valdavoUri argument.
    /// </summary>
    public static class ValdavoUri
    {
        public const string Test = "https://api-test.vendor.example/valdavo/portalclient/test";
        public const string Prod = "https://api.vendor.example/valdavo/portalclient/prod";
        public const string Partners = "https://api.partner.example/valdavo/portalclient/partner";
    }
}
