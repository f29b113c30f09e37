/*
 * Wraps a list of role names.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class RolesNamesList
    {
        public IList<string> Roles { get; set; }
    }
}
