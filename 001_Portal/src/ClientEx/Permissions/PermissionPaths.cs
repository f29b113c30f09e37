/*
 * Builds versioned permission routes under permissions/v2.0 from a customer id and an optional
 * resource id.
 */
using System;

namespace Portal.ClientEx.Permissions
{
    internal static class PermissionPaths
    {
        internal const string VersionClientApi = "v2.0";
        private const string Prefix = "permissions";

        public static string Get(Guid customerId, string resourceId)
        {
            return string.Format("{0}/{1}/{2}/{3}", Prefix, VersionClientApi, customerId, resourceId);
        }

        public static string Get(Guid customerId)
        {
            return string.Format("{0}/{1}/{2}", Prefix, VersionClientApi, customerId);
        }

        public static string BatchGet()
        {
            // The batch route has no customer segment.
            return string.Format("{0}/{1}/batch", Prefix, VersionClientApi);
        }

        /// <summary>
        /// Write, Delete and the one-argument Get return the identical string: permissions/v2.0/
        /// followed by the Guid in its default hyphenated form.
        /// </summary>
        public static string Write(Guid customerId)
        {
            return string.Format("{0}/{1}/{2}", Prefix, VersionClientApi, customerId);
        }

        public static string Delete(Guid customerId)
        {
            return string.Format("{0}/{1}/{2}", Prefix, VersionClientApi, customerId);
        }
    }
}
