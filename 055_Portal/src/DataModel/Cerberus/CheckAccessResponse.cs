/*
 * Holds the role names returned by an access check, as plain strings.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class CheckAccessResponse
    {
        public IList<string> UserRolesList { get; set; }
    }
}
