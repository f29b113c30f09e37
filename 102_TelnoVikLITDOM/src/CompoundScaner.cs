/*
 * Chains scanners: tokens come from the first until it returns EOF, then from the next, and so on.
 * After the last scanner's EOF, isFinish latches, and later calls return Token.EOF without
 * touching any scanner. At least one scanner is required, since index 0 is read unconditionally.
 */
namespace TelnoVik.LIT.DOM
{
    public class CompoundScaner : IScaner
    {
        private readonly IScaner[] scanners;
        private int currentScannerIndex;
        private bool isFinish;

        public CompoundScaner(params IScaner[] scaners)
        {
            scanners = scaners;
            currentScannerIndex = 0;
            isFinish = false;
        }

        public Token NextToken()
        {
            if(isFinish)
                return Token.EOF;
            var result = scanners[currentScannerIndex].NextToken();
            while(result.Match(Token.EOF))
            {
                if(currentScannerIndex >= scanners.Length - 1)
                {
                    isFinish = true;
                    return result;
                }
                currentScannerIndex++;
                result = scanners[currentScannerIndex].NextToken();
            }
            return result;
        }
    }
}
