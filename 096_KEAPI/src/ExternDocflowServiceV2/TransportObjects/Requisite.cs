namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    /// <summary>
    /// A named value of a docflow's requisites (names are in DocflowRequisites).
    /// </summary>
    public class Requisite<T>
    {
        public Requisite()
        {
        }

        public Requisite(string name, T value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public T Value { get; set; }
    }

    /// <summary>
    /// Reads the XML attachment info of a checked document.
    /// </summary>
    public interface ICheckAttachmentInfoDocumentSerializer
    {
        CheckAttachmentInfo DeSerialize(TelnoVik.LIT.KELite.Tools.Data.IData data, string errorMessage);
    }
}
