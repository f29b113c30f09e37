/*
 * Pairs one Object with a settable list of operation names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{

    public class ObjectOperations
    {
        public Object Object { get; set; }

        public List<string> Operations { get; set; }
    }
}
