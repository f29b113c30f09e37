/*
 * Turns a stored line number into a FileLineErrorSource whose text is a fixed label followed by
 * that number.
 */
namespace TelnoVik.LIT.DOM
{
    public class FileLineErrorSourceBuilder : IErrorSourceBuilder
    {
        private readonly int fileLineNumber;

        public FileLineErrorSourceBuilder(int fileLineNumber)
        {
            this.fileLineNumber = fileLineNumber;
        }

        public ErrorSource BuildErrorSource()
        {
            return new FileLineErrorSource($"Строка: {fileLineNumber}");
        }
    }
}
