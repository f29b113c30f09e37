/*
 * Exception type with only a message constructor, for the comparison depth limit.
 */
namespace TelnoVik.Talk.Common.Compare.Exception
{
    public class LimitCompareDepthException : System.Exception
    {
        public LimitCompareDepthException(string message)
            : base(message)
        {
        }
    }
}
