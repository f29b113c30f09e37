namespace Portal.DataModel.Enigma.Responses
{
    /// <summary>
    /// Outcome of a plain signature verification.
    /// </summary>
    public class VerifySignatureResponse
    {
        public bool VerifyResult { get; set; }
    }
}
