// Request and response types the Portal clients use that no part holds; written from the clients' calls.
using System;
using System.Collections.Generic;


namespace Portal.DataModel
{
    /// <summary>
    /// Suggests addresses under a FIAS parent by name prefix; levels are FIAS address-object levels.
    /// </summary>
    public class SuggestByFiasRequest
    {
        public Guid? ParentFiasId { get; set; }

        public string Prefix { get; set; }

        public int? Limit { get; set; }

        public int[] DesiredAoLevels { get; set; }
    }

}
