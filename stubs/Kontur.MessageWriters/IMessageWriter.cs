// Stand-in for Kontur.MessageWriters (not served by any registry): the message sink that
// Kontur.FormsClassification.Packs.FormInPackHelper writes its user-facing notices to.
namespace Kontur.MessageWriters
{
    public interface IMessageWriter
    {
        void Write(string message);
    }
}
