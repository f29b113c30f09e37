using System;

namespace Portal.DataModel.Authorizator
{
    /// <summary>
    /// Может содержать объект, по которому не смогли определить уровень доступа
    /// </summary>
    public class OptionalPermissionResult
    {
        /// <param name="accessLevel">Если null значит уровень доступа определить не смогли (не достаточно прав)</param>
        [Core.Json.ConstructorMarker]
        private OptionalPermissionResult(Identifier objectId, AuthorizatorAccessLevel? accessLevel, bool objectIdExist)
        {
            // Private, so code outside builds instances only through the factories below. Only the
            // factories reject a null objectId; this constructor does not check it.
            ObjectId = objectId;
            AccessLevel = accessLevel;
            ObjectIdExist = objectIdExist;
        }

        /// <summary>
        /// A successful result always has ObjectIdExist true and a non-null AccessLevel.
        /// </summary>
        public static OptionalPermissionResult CreateSuccessful(Identifier objectId, AuthorizatorAccessLevel accessLevel)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException(nameof(objectId));
            }

            return new OptionalPermissionResult(objectId, accessLevel, true);
        }

        /// <summary>
        /// A failed result has a null AccessLevel and ObjectIdExist false, so the factories keep
        /// the two in step.
        /// </summary>
        public static OptionalPermissionResult CreateFailed(Identifier objectId)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException(nameof(objectId));
            }

            return new OptionalPermissionResult(objectId, null, false);
        }

        public Identifier ObjectId { get; }

        /// <returns>
        /// Может вернуть null, если уровень доступа не определён
        /// </returns>
        public AuthorizatorAccessLevel? AccessLevel { get; }

        public bool ObjectIdExist { get; }
    }
}
