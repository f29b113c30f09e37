using JetBrains.Annotations;

namespace Portal.DataModel.Authorizator
{
    /// <summary>
    /// Grants a subject an access level on every object of one type.
    /// </summary>
    public class AdminPermission
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="AdminPermission"/>.
        /// </summary>
        /// <param name="subject">Субъект разрешения.</param>
        /// <param name="type">Тип объекта, к которому предоставляется разрешение.</param>
        /// <param name="level">Уровень доступа, к которому предоставляется разрешение.</param>
        public AdminPermission(
            [NotNull] Identifier subject, 
            AuthorizatorObjectType type,
            AuthorizatorAccessLevel level)
        {
            // The subject is not checked for null here; the NotNull annotation only states the
            // contract.
            Subject = subject;
            Type = type;
            Level = level;
        }

        /// <summary>
        /// Субъект разрешения.
        /// </summary>
        [NotNull]
        public Identifier Subject { get; }

        /// <summary>
        /// Тип объекта, к которому предоставляется разрешение.
        /// </summary>
        public AuthorizatorObjectType Type { get; }

        /// <summary>
        /// Уровень доступа, к которому предоставляется разрешение.
        /// </summary>
        public AuthorizatorAccessLevel Level { get; }
    }
}
