/*
 * Kinds of document the classification distinguishes, with UnknownDocument as the zero default.
 */
namespace Kontur.FormsClassification
{
    public enum DocumentType
    {
        UnknownDocument = 0,

        FnsDocument = 1,

        StatDocument = 2,

        IonDocument = 3,
        PfrDocument = 4,
        FssDocument = 5,
        SfrDocument = 6,
    }
}
