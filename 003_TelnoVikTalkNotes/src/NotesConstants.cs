/*
 * Upper length limits for note titles and note texts.
 */
namespace TelnoVik.Talk.Notes
{
    public static class NotesConstants
    {
        public const int NoteTitleMaximumLength = 500;

        public const int NoteTextMaximumLength = 4000000;
    }
}
