/*
 * String-to-string property bag; the private constructor and internal Create mean only this
 * assembly, as ThrottlingBuilder does, creates instances.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Throttling
{
    public class ThrottlingDefinition
    {
        private ThrottlingDefinition()
        {
            Properties = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Properties { get; private set; }

        internal static ThrottlingDefinition Create()
        {
            return new ThrottlingDefinition();
        }
    }
}
