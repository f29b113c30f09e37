/*
 * Adds settable recipient and final recipient fields to ICheckResultDescription, plus a warrant
 * flag where null means no choice was made.
 */
using KE.API.ExternDocflowServiceV2.TransportObjects;

namespace KE.API.ExternDocflowServiceV2.CheckResultDescriptions
{
    public interface IFnsCheckResultDescription : ICheckResultDescription
    {
        string FinalRecipient { get; set; }
        string Recipient { get; set; }
        CheckWarrantOption? NeedWarrantFlag { get; set; }
    }
}
