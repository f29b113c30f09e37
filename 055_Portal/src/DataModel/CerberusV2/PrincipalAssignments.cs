using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Информация о выдаче ролей принципалу.
    /// </summary>
    public class PrincipalAssignments
    {
        /// <summary>
        /// Принципал.
        /// </summary>
        public PrincipalInfo Principal { get; set; }

        /// <summary>
        /// Коллекция выдач ролей принципалу.
        /// </summary>
        public List<Assignment> Assignments { get; set; }
    }
}
