namespace Portal.DataModel.Enigma.Requests
{
    /// <summary>
    /// How far a certificate is checked. The order matters (VerifyResponseExtensions): a result passes
    /// a level when its last passed level is that one or higher, so Valid asks more than Verified.
    /// </summary>
    public enum CertificateValidationLevel
    {
        None,
        Verified,
        Valid
    }

    /// <summary>
    /// XML canonicalization asked of the signer; None (NotSpecified in the older client) sends no
    /// canonicalizationMethod parameter.
    /// </summary>
    public enum CanonicalizationMethod
    {
        None,
        NotSpecified = None
    }
}
