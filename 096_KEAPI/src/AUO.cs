using System;

namespace KE.API
{
    /// <summary>
    /// Abonent, user and organization ids that every docflow and transaction request names.
    /// </summary>
    public class AUO
    {
        public AUO()
        {
        }

        public AUO(Guid abonent, Guid user, Guid org)
        {
            Abonent = abonent;
            User = user;
            Org = org;
        }

        public Guid Abonent { get; set; }
        public Guid User { get; set; }
        public Guid Org { get; set; }

        public override string ToString() => $"{User}@{Abonent} org:{Org}";
    }
}
