/*
 * Immutable pairing of a period code and its parsed PeriodDescriptor with the gfv the code belongs
 * to; only code in this assembly can create one.
 */
namespace Kontur.FormsClassification.Core.Periods
{
    public class CodeWithDescriptor
    {
        internal CodeWithDescriptor(PeriodDescriptor descriptor, string periodCode, int gfv)
        {
            Descriptor = descriptor;
            PeriodCode = periodCode;
            Gfv = gfv;
        }

        public PeriodDescriptor Descriptor { get; }
        public string PeriodCode { get; }
        public int Gfv { get; }
    }
}
