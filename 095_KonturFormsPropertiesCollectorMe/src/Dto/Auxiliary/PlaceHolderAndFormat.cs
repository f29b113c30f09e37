/*
 * Format item naming a placeholder to substitute, with an optional format string that is null when
 * none is given.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class PlaceHolderAndFormat : IFormatItem
    {
        public PlaceHolderAndFormat(string placeHolder, string format = null)
        {
            PlaceHolder = placeHolder;
            Format = format;
        }

        public string PlaceHolder { get; }
        public string Format { get; }
    }
}
