/*
 * Contract for loading a FormatDescription by its кнд and версия.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    public interface IFormatDescriptionLoader
    {
        FormatDescription LoadFormat(string кнд, string версия);
    }
}
