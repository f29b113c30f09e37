namespace Portal.DataModel.Enigma.Responses
{
    /// <summary>
    /// Bytes of the XML signature after enhancement.
    /// </summary>
    public class XmlEnhanceResponse
    {
        public byte[] EnhancedSignature { get; set; }
    }
}
