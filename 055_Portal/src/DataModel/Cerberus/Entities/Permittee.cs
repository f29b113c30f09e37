namespace Portal.DataModel.Cerberus.Entities
{
    /// <summary>
    /// Сущность, которой можно выдать права.
    /// </summary>
    public abstract class Permittee
    {
        /// <summary>
        /// Выдать права роли.
        /// </summary>
        /// <param name="name">Строковое имя роли (имя роли без имени сервиса). Регистр не важен.</param>
        public static RolePermittee Role(string name)
        {
            // Per the name parameter's docs, the role name is given without the service name and
            // its case does not matter.
            return new RolePermittee(name);
        }

        /// <summary>
        /// Выдать права принципалу.
        /// </summary>
        /// <param name="principal">Принципал.</param>
        public static PrincipalPermittee Principal(Principal principal)
        {
            // Wraps the given principal so that permissions can be granted to it.
            return new PrincipalPermittee(principal);
        }
    }
}
