/*
 * Describes where a value comes from: either a path to read or a fixed constant. Each factory sets
 * exactly one of the two properties and leaves the other null.
 */
namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public class PathOrValue
    {
        private PathOrValue(string path, string constValue)
        {
            Path = path;
            ConstValue = constValue;
        }

        public string Path { get; }

        public string ConstValue { get; }

        public static PathOrValue CreatePath(string path)
        {
            return new PathOrValue(path, null);
        }

        public static PathOrValue CreateValue(string value)
        {
            return new PathOrValue(null, value);
        }
    }
}
