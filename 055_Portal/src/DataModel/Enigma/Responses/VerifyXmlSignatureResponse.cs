namespace Portal.DataModel.Enigma.Responses
{
    /// <summary>
    /// Outcome of an XML signature verification.
    /// </summary>
    public class VerifyXmlSignatureResponse
    {
        public bool Verified { get; set; }
    }
}
