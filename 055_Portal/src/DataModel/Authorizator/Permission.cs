namespace Portal.DataModel.Authorizator
{
    /// <summary>
    /// Compared by value over Subject, Object and Level. The properties are get-only, so the hash
    /// stays the same after the instance is put into a hash set.
    /// </summary>
    public class Permission
    {
        /// <param name="subject">Субъект, которому выдается разрешение</param>
        /// <param name="object">Объект, на который выдается разрешение</param>
        /// <param name="level">Уровень доступа</param>
        public Permission(Identifier subject, Identifier @object, AuthorizatorAccessLevel level)
        {
            Subject = subject;
            Object = @object;
            Level = level;
        }

        /// <returns>
        /// Субъект, которому выдается разрешение.
        /// </returns>
        public Identifier Subject { get; }

        /// <returns>
        /// Объект, на который выдается разрешение.
        /// </returns>
        public Identifier Object { get; }

        public AuthorizatorAccessLevel Level { get; }

        /// <summary>
        /// Сравнение на основе Subject, Object и Level
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Exact type match, so an instance of a subclass never equals a plain Permission, even
            // with the same fields.
            if (other.GetType() != GetType())
            {
                return false;
            }

            // The cast cannot fail after the type check above.
            return Equals((Permission) other);
        }

        public override int GetHashCode()
        {
            // Overflow from the multiplications wraps instead of throwing. For example, Subject
            // hash 1, Object hash 2 and Level 3 give ((1*397)^2)*397^3 = 399*397^3 = 158400.
            unchecked
            {
                return (((Subject != null ? Subject.GetHashCode() : 0) * 397) ^
                        (Object != null ? Object.GetHashCode() : 0)) * 397 ^ (int) Level;
            }
        }

        /// <summary>
        /// Полностью совпадают Subject, Object и Level
        /// </summary>
        public static bool operator ==(Permission left, Permission right)
        {
            // Static object.Equals returns true for two nulls and false for one null, then calls
            // the override. Using == here would recurse.
            return Equals(left, right);
        }

        public static bool operator !=(Permission left, Permission right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Assumes other is not null; it is reached only from Equals(object) after the null check.
        /// </summary>
        private bool Equals(Permission other)
        {
            return Equals(Subject, other.Subject) && Equals(Object, other.Object) && Level == other.Level;
        }
    }
}
