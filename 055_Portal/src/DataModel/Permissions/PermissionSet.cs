/*
 * Answers permission questions for one user from a map of permission entries keyed by
 * dot-separated resource id. The constructor keeps the user's dictionary and rewrites it in place:
 * it may copy the MaxSubOrgsCount entry from abonentPermissions, and for a fixed list of ids it
 * replaces the user's entries with the abonent's entries that are allowed at that moment. After
 * that, a resource counts as permitted only if its own entry and every ancestor's entry are
 * allowed, with "a.b.c" checked through "a.b" and then "a". Count-type permissions store their
 * number in the entry's Extend string, and a missing or unparsable value reads as zero.
 */
using System.Collections.Generic;
using System.Linq;

namespace Portal.DataModel.Permissions
{

    public class PermissionSet : IPermissionSet
    {
        private static readonly PermissionId ids = new PermissionId();

        private readonly Dictionary<string, ServiceInfo> userPermissions;

        public IPermissionId Ids => ids;

        public PermissionSet(Dictionary<string, ServiceInfo> userPermissions, Dictionary<string, ServiceInfo> abonentPermissions)
        {
            // The caller's dictionary is stored by reference, so the edits below change it. The
            // field has to be assigned first because HasPermission in the next step reads it.
            this.userPermissions = userPermissions;

            // When the user holds a permitted RegSubOrgs entry and abonentPermissions holds an
            // allowed RegSubOrgs entry plus a MaxSubOrgsCount entry, the abonent's MaxSubOrgsCount
            // entry is added for the user or replaces the existing one. That copied entry is not
            // itself checked for being allowed.
            if (HasPermission(ids.RegSubOrgs()) && abonentPermissions.ContainsKey(ids.RegSubOrgs()) && abonentPermissions[ids.RegSubOrgs()].IsAllowed()
                && abonentPermissions.ContainsKey(ids.MaxSubOrgsCount()))
            {
                if (this.userPermissions.ContainsKey(ids.MaxSubOrgsCount()))
                    this.userPermissions[ids.MaxSubOrgsCount()] = abonentPermissions[ids.MaxSubOrgsCount()];
                else
                    this.userPermissions.Add(ids.MaxSubOrgsCount(), abonentPermissions[ids.MaxSubOrgsCount()]);
            }

            // For each of these ids the user's own entry is removed, and the abonent's entry is
            // put in its place only if it is allowed right now. When the abonent entry is missing
            // or not allowed, the user ends up with no entry for that id at all.
            var permissionsForOverride = new List<string>
            {
                ids.Kopf(),
                ids.Kopf_2ndfl(),
                ids.Kopf_ExternIntegration(),
                ids.EncryptDCsForAdmin(),
                ids.AllowChooseCertificatesForOrgs(),
                ids.FocusTrafficLight(),
                ids.ZeroReports(),
                ids.ConnectorCorp(),
                ids.RpnOrgCountReporting(),
                ids.ImportantSms(),
                ids.HelpfulSms(),
                ids.DCWithMVD(),
                ids.AvailableUsers(),
                ids.AdditionalUsers(),
                ids.ObTariff(),
                ids.ObTariffTestDrive(),
                ids.MasTariff(),
                ids.MasTariffTestDrive(),
                ids.Autoion(),
                ids.ClientCabinet(),
                ids.DemandTable(),
                ids.Firm(),
                ids.PkdTariff(),
                ids.PkdTariffLite(),
                ids.PkdTariffBase(),
                ids.PkdTariffPlus(),
                ids.PkdTariffOld(),
                ids.PkdTariffOldAndFunds(),
                ids.PkdTariffPremium(),
                ids.PkdTariffOldTransactionSending(),
                ids.Planner(),
                ids.Uor(),
                ids.BKSalary(),
                ids.BKOptimal(),
                ids.ClientCabinetClientWithKeAccessCount()
            };
            // These calls return groups of ids, which are appended after the single ids above.
            permissionsForOverride.AddRange(ids.Expert());
            permissionsForOverride.AddRange(ids.BKIntegrationWithKE());
            permissionsForOverride.AddRange(ids.UorSalary());
            permissionsForOverride.AddRange(ids.UorOptimal());
            permissionsForOverride.AddRange(ids.ModifierKeForOb());
            foreach (var permissionKey in permissionsForOverride)
            {
                this.userPermissions.Remove(permissionKey);
                if (abonentPermissions.ContainsKey(permissionKey))
                {
                    var permission = abonentPermissions[permissionKey];
                    // IsAllowed is evaluated once, at construction, so an abonent entry whose
                    // period starts later is not copied even after it becomes active.
                    if (permission.IsAllowed())
                        this.userPermissions[permissionKey] = permission;
                }
            }
        }

        public ServiceInfo Get(string key)
        {
            // Returns null when the key is missing.
            return userPermissions.ContainsKey(key) ? userPermissions[key] : null;
        }

        /// <summary>
        /// Recurses through IsParentAllowTo, so every ancestor must also have an allowed entry. For
        /// example, "1.77" is permitted only if the entries for both "1.77" and "1" are allowed.
        /// </summary>
        public bool HasPermission(string resourceId)
        {
            var serviceInfo = Get(resourceId);
            return serviceInfo != null && (serviceInfo.IsAllowed() && IsParentAllowTo(resourceId));
        }

        /// <summary>
        /// With ignoreParentService set to true only the entry itself is checked; with false it
        /// behaves like the one-argument overload.
        /// </summary>
        public bool HasPermission(string resourceId, bool ignoreParentService)
        {
            var serviceInfo = Get(resourceId);
            return serviceInfo != null && (serviceInfo.IsAllowed() && (ignoreParentService || IsParentAllowTo(resourceId)));
        }

        public int MaxSubOrgsCount()
        {
            return GetAvailableCountOrZero(ids.MaxSubOrgsCount());
        }

        /// <summary>
        /// Unlike MaxSubOrgsCount, this does not check whether the entry is enabled, in period or
        /// has allowed ancestors; it still returns 0 when the entry is missing or Extend does not
        /// parse.
        /// </summary>
        public int StoredMaxSubOrgsCount()
        {
            var serviceInfo = Get(ids.MaxSubOrgsCount());
            return (serviceInfo != null && int.TryParse(serviceInfo.Extend, out var count)) ? count : 0;
        }

        public int ClientCabinetClientWithKeAccessCount()
        {
            return GetAvailableCountOrZero(ids.ClientCabinetClientWithKeAccessCount());
        }

        private int GetAvailableCountOrZero(string permissionId)
        {
            var serviceInfo = Get(permissionId);
            if (serviceInfo == null || !HasPermission(permissionId))
                return 0;
            // For example, an Extend of "5" gives 5, while "" or "five" gives 0.
            return int.TryParse(serviceInfo.Extend, out var count) ? count : 0;
        }

        public PermissionPeriod AccessPeriod(string resourceId)
        {
            var serviceInfo = Get(resourceId);
            // Returns the stored begin and end ticks even for entries that are disabled or
            // deleted; PermissionPeriod.Closed is returned only when no entry exists.
            return serviceInfo == null ? PermissionPeriod.Closed : new PermissionPeriod(serviceInfo.Begin, serviceInfo.End);
        }

        public string[] AllowedServices()
        {
            var allowedServices = new List<string>(userPermissions.Count);
            // Every key that passes the full ancestor check is included except MaxSubOrgsCount,
            // whose entry is read as a count.
            foreach (var permissionKey in userPermissions.Keys)
                if (HasPermission(permissionKey) && permissionKey != ids.MaxSubOrgsCount())
                    allowedServices.Add(permissionKey);
            return allowedServices.ToArray();
        }

        /// <summary>
        /// Returns nothing unless DCWithFNS is permitted. Then each allowed key of the form
        /// "1.&lt;n&gt;" with n of at least 100 contributes n, and only the entry itself is
        /// checked, not its parent. For example, "1.177" gives 177, "1.77" is dropped, and "1.x" or
        /// "1.2.3" fail to parse, become 0 and are dropped.
        /// </summary>
        public int[] GetAllowedFormPacks()
        {
            if (!HasPermission(Ids.DCWithFNS()))
            {
                return new int[0];
            }
            var allowedRegions = new List<int>(userPermissions.Count);
            foreach (var permission in userPermissions)
            {
                if (permission.Value.IsAllowed() && permission.Key.StartsWith("1."))
                {
                    if (!int.TryParse(permission.Key.Substring(2), out var regionCode))
                        regionCode = 0;
                    if (regionCode >= 100)
                        allowedRegions.Add(regionCode);
                }
            }
            return allowedRegions.ToArray();
        }

        private static string GetParentId(string resourceId)
        {
            var parentRoot = resourceId.LastIndexOf('.');
            // For example, "a.b.c" gives "a.b" and "a" gives null, which stops the recursion in
            // IsParentAllowTo.
            return (parentRoot == -1) ? null : resourceId.Substring(0, parentRoot);
        }

        private bool IsParentAllowTo(string resourceId)
        {
            var parentId = GetParentId(resourceId);
            // An empty parent, as in ".x", which gives "", also counts as allowed.
            return string.IsNullOrEmpty(parentId) || HasPermission(parentId);
        }
    }
}
