/*
 * Check result detail for an FNS 534 ION request: Gfv, service code and recipients as text, plus a
 * nullable warrant flag that may stay unset.
 */
using KE.API.ExternDocflowServiceV2.TransportObjects;

namespace KE.API.ExternDocflowServiceV2.CheckResultDescriptions
{
    public class Fns534IonCheckResultDescription : IFnsCheckResultDescription
    {
        public string Gfv { get; set; }
        public string ServiceCode { get; set; }
        public string FinalRecipient { get; set; }
        public string Recipient { get; set; }
        public CheckWarrantOption? NeedWarrantFlag { get; set; }

    }
}
