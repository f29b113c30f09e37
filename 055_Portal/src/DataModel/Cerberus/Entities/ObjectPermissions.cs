/*
 * Plain holder for a single list of allowed operation names.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    public class ObjectPermissions
    {
        public List<string> AllowedOperations { get; set; }
    }
}
