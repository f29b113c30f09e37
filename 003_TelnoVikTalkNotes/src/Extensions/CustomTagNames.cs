/*
 * Tag names for task-list checkboxes that the notification HTML keeps through sanitizing and later
 * swaps for images.
 */
namespace TelnoVik.Talk.Notes.Extensions
{
    public class CustomTagNames
    {
        public const string TalkCheckboxImgChecked = "talk-checkbox-img-checked";
        public const string TalkCheckboxImgUnchecked = "talk-checkbox-img-unchecked";
    }
}
