using JetBrains.Annotations;
using System;
using System.Text;

namespace Portal.DataModel.Authorizator
{
    /// <summary>
    /// Typed object id; ids are stored in lower case, so comparison ignores case.
    /// </summary>
    public class Identifier
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="Identifier"/>.
        /// </summary>
        /// <param name="type">Тип объекта.</param>
        /// <param name="id">Идентификатор объекта.</param>
        public Identifier(AuthorizatorObjectType type, [NotNull] string id)
        {
            Type = type;
            // Lower-casing makes "ABC" and "abc" the same identifier; a null id throws here.
            Id = id.ToLower();
        }

        /// <summary>
        /// Пытается преобразовать строку в идентификатор и возвращает результат в виде логического значения.
        /// </summary>
        /// <param name="id">Строка, содержащая требуемый идентификатор.</param>
        /// <param name="identifier">
        /// Если операция завершилась успешно,
        /// то содержит преобразованный идентификатор, в противном случае может содержать любое значение.
        /// Этот параметр считается не инициализированным.
        /// </param>
        public static bool TryParse([CanBeNull] string id, [CanBeNull] out Identifier identifier)
        {
            // The output is null on every failure path.
            identifier = null;

            if (string.IsNullOrEmpty(id))
                return false;

            // Only the first '$' separates the parts, so "2$a$b" parses to id "a$b".
            var index = id.IndexOf(IdentifierPartsDelimiter);
            if (index == -1)
                return false;

            AuthorizatorObjectType objectType;
            // Enum.TryParse accepts either the member name or its number, so the numeric text
            // produced by ToString parses back.
            if (!Enum.TryParse(id.Substring(0, index), out objectType))
                return false;

            // The id part may be empty, as in "2$", which gives an empty Id.
            identifier = new Identifier(objectType, id.Substring(index + 1));
            return true;
        }

        public AuthorizatorObjectType Type { get; }

        [CanBeNull]
        public string Id { get; }

        #region Overrides of Object

        /// <summary>
        /// Определяет, равен ли заданный объект текущему объекту.
        /// </summary>
        /// <returns>
        /// Значение true, если указанный объект равен текущему, в противном случае — значение false.
        /// </returns>
        /// <param name="obj">Объект, который необходимо сравнить с текущим объектом. </param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so a derived instance never equals a base instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((Identifier) obj);
        }

        /// <summary>
        /// Возвращает хеш-код для текущего объекта.
        /// </summary>
        /// <returns>
        /// Хэш-код для текущего объекта.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Built from the same fields that Equals compares, so equal identifiers always have
            // equal hash codes.
            return ((int) Type*397) ^ (Id != null ? Id.GetHashCode() : 0);
        }

        /// <summary>
        /// Возвращает строку, которая представляет текущий объект.
        /// </summary>
        /// <returns>
        /// Строка, представляющая текущий объект.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            // The output is "<numeric type>$<id>"; for example, type value 3 with id "abc" gives
            // "3$abc".
            var key = new StringBuilder(Id.Length + 5);
            key.Append((int) Type);
            key.Append(IdentifierPartsDelimiter);
            key.Append(Id);

            return key.ToString();
        }

        #endregion

        /// <summary>
        /// Определяет, имеют ли два объекта одно и то же значение.
        /// </summary>
        /// <param name="left">Первый объект.</param>
        /// <param name="right">Второй объект.</param>
        public static bool operator ==(Identifier left, Identifier right)
        {
            // Equals(object, object) handles null on either side, so a == null does not throw.
            return Equals(left, right);
        }

        /// <summary>
        /// Определяет, имеют ли два объекта разные значения.
        /// </summary>
        /// <param name="left">Первый объект.</param>
        /// <param name="right">Второй объект.</param>
        public static bool operator !=(Identifier left, Identifier right)
        {
            return !Equals(left, right);
        }

        protected bool Equals(Identifier other)
        {
            // Ordinal comparison of ids that are already lower case.
            return Type == other.Type && string.Equals(Id, other.Id);
        }

        /// <summary>
        /// Separator between type and id in both ToString and TryParse; they must use the same
        /// character.
        /// </summary>
        private const char IdentifierPartsDelimiter = '$';
    }
}
