/*
 * Maps a signature type to the Russian role label shown to users by comparing it with each known
 * SignatureTypes value in turn.
 */
using TelnoVik.LIT.DocumentCirculationsDescription;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public static class SignatureTypeDescriptor
    {
        [CanBeNull]
        public static string FindDescription([NotNull]SignatureType signatureType)
        {
            if(signatureType == SignatureTypes.Chief)
                return "руководитель";
            if(signatureType == SignatureTypes.Inspection)
                return "представитель контролирующего органа";
            if(signatureType == SignatureTypes.Organization)
                return "представитель организации";
            if(signatureType == SignatureTypes.PFRRepresentative)
                return "представитель контролирующего органа";
            if(signatureType == SignatureTypes.PFRBookkeeper)
                return "бухгалтер";
            if(signatureType == SignatureTypes.Provider)
                return "оператор связи";
            // Unknown types give null, so callers must handle a missing label. Inspection and
            // PFRRepresentative share one label.
            return null;
        }
    }
}
