/*
 * Filters document-circulation descriptors from a parent data provider by organization, keeping
 * separate state for each DCType. Descriptors from the parent callbacks are stored in per-type
 * buckets keyed by organization key, and also in one bucket under a per-type "all" holder that
 * collects every descriptor of that type. A holder is created when the first descriptor of its
 * organization arrives and removed when its bucket empties; holder changes for the selected panel
 * type are raised as events through uiContext. IsAccepted adds a match against the active holder
 * to the base check, and panelFilters remembers each type's chosen holder so it can be restored
 * after removals, rebuilds and panel switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Views.OrganizationFilter
{
    public class OrganizationFilterDataProvider : DCDataProvider
    {
        /// <summary>
        /// InitAllHolders must run before the loop, because GetAllHolder reads allHolders. The maps
        /// built in the loop must exist before Init, which indexes into them for every type.
        /// </summary>
        public OrganizationFilterDataProvider([NotNull]LeftPanelControl leftPanelControl, [NotNull]IDCPresentationFactory presentationFactory, [NotNull]ISynchronizationContext uiContext)
            : base(uiContext)
        {
            this.presentationFactory = presentationFactory;
            InitAllHolders();
            // Each presentation needs a distinct DCType, since Dictionary.Add throws on a repeated
            // key.
            foreach(var dcPresentation in presentationFactory.GetAll())
            {
                var dcType = dcPresentation.DCType;
                organizationHolders.Add(dcType, new Dictionary<string, OrganizationHolder>());
                organizationDCs.Add(dcType, new Dictionary<string, Dictionary<Guid, IDCViewDescriptor>>());
                var allHolder = GetAllHolder(dcType);
                organizationDCs[dcType][allHolder.Key] = new Dictionary<Guid, IDCViewDescriptor>();
            }

            // Init resets the maps of every type. It also registers every "all" holder under its
            // own type.
            Init(new IDCViewDescriptor[0]);
            leftPanelControl.OnViewSelected += leftPanelControl_OnViewSelected;
        }

        /// <summary>
        /// Falls back to the selected panel's "all" holder as soon as any given descriptor is
        /// rejected. With no active holder it does nothing.
        /// </summary>
        public void MatchFilter([NotNull]IList<IDCViewDescriptor> dcs)
        {
            if(activeOrganization == null || dcs.All(IsAccepted))
                return;
            var holder = GetAllHolder(selectedPanelType);
            SelectOrganization(holder);
        }

        public void SelectOrganization(OrganizationHolder organizationHolder)
        {
            // == compares by value (key, title, type and mixed flag), so an equal but distinct
            // holder instance is also skipped.
            if(activeOrganization == organizationHolder)
                return;
            activeOrganization = organizationHolder;
            // Recording the holder per type lets removal, rebuild and panel switch restore this
            // choice later.
            panelFilters[organizationHolder.DCType] = organizationHolder;
            Rebuild();
            FireOrganizationHolderActivated(organizationHolder);
        }

        /// <summary>
        /// Reads the selected panel type's buckets, so an active holder whose key has no bucket
        /// there yields an empty array.
        /// </summary>
        public override IList<IDCViewDescriptor> GetDCDescriptors()
        {
            var orgId2Dc = organizationDCs[selectedPanelType];
            Dictionary<Guid, IDCViewDescriptor> dicDCs;
            if(activeOrganization != null && orgId2Dc.TryGetValue(activeOrganization.Key, out dicDCs))
                return dicDCs.Values.Where(IsAccepted).Select(dc => dc).ToArray();
            return new IDCViewDescriptor[0];
        }

        public override bool IsAccepted(IDCViewDescriptor dc)
        {
            // A descriptor passes only if the base filter accepts it and it belongs to the active
            // holder.
            return base.IsAccepted(dc) && IsAcceptedForActiveOrganization(dc);
        }

        [CanBeNull]
        public string ActiveOrganizationTitle
        {
            get
            {
                // Returns an empty string, never null, when no holder is active.
                return activeOrganization == null ? string.Empty : activeOrganization.Title;
            }
        }

        protected override void OnParentDataProviderDCsAdded(IList<IDCViewDescriptor> dcs)
        {
            // Each descriptor is indexed before acceptance is checked. Only accepted descriptors
            // are forwarded to listeners.
            var list = new List<IDCViewDescriptor>();
            foreach(var dc in dcs)
            {
                AddDC(dc);
                if(IsAccepted(dc))
                    list.Add(dc);
            }
            FireAdded(list);
        }

        protected override void OnParentDataProviderDCsChanged(IList<IDCViewDescriptor> dcs, DCChangeInfo dcChangeInfo)
        {
            // Indexes are refreshed for every changed descriptor, but only accepted ones are
            // reported.
            dcs.ForEach(UpdateDC);
            FireChanged(dcs.Where(IsAccepted).ToList(), dcChangeInfo);
        }

        protected override void OnParentDataProviderDCsRemoved(IList<IDCViewDescriptor> dcs)
        {
            var list = new List<IDCViewDescriptor>();
            foreach(var dc in dcs)
            {
                RemoveDC(dc);
                if(IsAccepted(dc))
                    list.Add(dc);
            }
            // RemoveDC may have reset the panel filter to the "all" holder when an organization
            // emptied. Reselecting moves the active holder off it; when nothing changed,
            // SelectOrganization returns early.
            SelectOrganization(panelFilters[selectedPanelType]);
            FireDCsRemoved(list);
        }

        protected override void OnParentDataProviderRebuilded([CanBeNull]IList<IDCViewDescriptor> dcs)
        {
            uiContext.Send(new MethodInvoker(() => { Cleared(); }));
            // Clearing the active holder makes the closing SelectOrganization run in full, even if
            // the same holder is chosen again.
            activeOrganization = null;
            if(dcs != null)
            {
                // With null input the existing maps are kept; only the active holder is reset.
                Init(dcs);
                foreach(var dcDescriptor in dcs)
                    AddDC(dcDescriptor);
            }
            SelectOrganization(panelFilters[selectedPanelType]);
        }

        private OrganizationHolder GetAllHolder(DCType dcType)
        {
            return allHolders[dcType];
        }

        private void AddDC(IDCViewDescriptor dc)
        {
            var allHolder = GetAllHolder(dc.DCType);
            var dcType2OrgHolders = organizationDCs[dc.DCType];
            // Every descriptor also lands in the "all" bucket, which the constructor or Init has
            // created for each type.
            dcType2OrgHolders[allHolder.Key][dc.Id] = dc;

            var organizationKey = GetOrganizationKey(dc);
            if(!dcType2OrgHolders.ContainsKey(organizationKey))
                dcType2OrgHolders.Add(organizationKey, new Dictionary<Guid, IDCViewDescriptor>());
            // Entries are keyed by descriptor Id, so re-adding the same descriptor overwrites it
            // instead of duplicating it.
            dcType2OrgHolders[organizationKey][dc.Id] = dc;

            if(!organizationHolders[dc.DCType].ContainsKey(organizationKey))
            {
                var organizationTitle = GetOrganizationTitle(dc);
                var organizationHolder = new OrganizationHolder(dc.DCType, organizationKey, organizationTitle);
                AddHolder(organizationHolder);
                // After Init clears the holder maps, panelFilters may still point to an old holder
                // with this key. It is repointed to the newly registered instance.
                foreach(var panelFilter in panelFilters)
                {
                    if(panelFilter.Key == organizationHolder.DCType && panelFilter.Value.Key == organizationHolder.Key)
                    {
                        panelFilters[panelFilter.Key] = organizationHolder;
                        // Returning right after writing to panelFilters stops the enumeration from
                        // continuing over a dictionary that has just been written.
                        return;
                    }
                }
            }
            else
            {
                // For a known organization, the descriptor's title may change the holder's title
                // or mark it mixed.
                UpdateHolder(organizationKey, dc);
            }
        }

        private void RemoveDC(IDCViewDescriptor dc)
        {
            var organizationKey = GetOrganizationKey(dc);
            var dcType2OrgHolders = organizationDCs[dc.DCType];
            if(dcType2OrgHolders.ContainsKey(organizationKey))
                dcType2OrgHolders[organizationKey].Remove(dc.Id);

            var allHolder = GetAllHolder(dc.DCType);
            // The descriptor is always removed from the "all" bucket, even when its organization
            // bucket is missing.
            dcType2OrgHolders[allHolder.Key].Remove(dc.Id);

            // The holder is dropped only when its bucket exists, is empty and the holder is
            // registered. The empty bucket itself stays in organizationDCs.
            if(!dcType2OrgHolders.ContainsKey(organizationKey))
                return;
            if(dcType2OrgHolders[organizationKey].Count != 0)
                return;
            if(!organizationHolders[dc.DCType].ContainsKey(organizationKey))
                return;

            var organizationHolder = organizationHolders[dc.DCType][organizationKey];
            RemoveHolder(organizationHolder);
            // If the removed holder was the panel's remembered filter, the panel falls back to
            // "all".
            if(panelFilters[dc.DCType] == organizationHolder)
                panelFilters[dc.DCType] = allHolder;
        }

        private void UpdateDC(IDCViewDescriptor dc)
        {
            var organizationKey = GetOrganizationKey(dc);
            var dcType2OrgHolders = organizationDCs[dc.DCType];
            // No bucket is created here. If the descriptor's key has no bucket, only the "all"
            // entry is refreshed.
            if(dcType2OrgHolders.ContainsKey(organizationKey))
                dcType2OrgHolders[organizationKey][dc.Id] = dc;
            var allHolder = GetAllHolder(dc.DCType);
            dcType2OrgHolders[allHolder.Key][dc.Id] = dc;

            UpdateHolder(organizationKey, dc);
        }

        private void UpdateHolder(string key, IDCViewDescriptor dc)
        {
            if(!organizationHolders[dc.DCType].ContainsKey(key))
                return;
            var holder = organizationHolders[dc.DCType][key];

            // Whether a title may be updated is decided by the descriptor type's presentation.
            if(HolderTitleCanbeUpdated(dc))
            {
                holder.UpdateTitle(GetOrganizationTitle(dc));
                uiContext.Send(new MethodInvoker(() => { OrganizationHolderUpdated(holder); }));
            }
        }

        private void InitAllHolders()
        {
            foreach(var presentation in presentationFactory.GetAll())
            {
                // A fresh random key per type keeps each "all" holder separate. It also starts as
                // that type's panel filter, so every panel initially shows all organizations.
                var holder = new OrganizationHolder(presentation.DCType, Guid.NewGuid().ToNumericString(), "Все организации");
                allHolders.Add(presentation.DCType, holder);
                panelFilters.Add(presentation.DCType, holder);
            }
        }

        private void RebuildOrgFilters(DCType panelType)
        {
            // Only notifies listeners. activeOrganization is not changed here.
            uiContext.Send(new MethodInvoker(() => { OrganizationHoldersRebuilded(GetOrganizationHolders(panelType)); }));
            FireOrganizationHolderActivated(panelFilters[panelType]);
        }

        private void leftPanelControl_OnViewSelected(IDCPresentation dcPresentation, DCDataProvider dcDataProvider)
        {
            selectedPanelType = dcPresentation.DCType;
            // Called when the left panel selects a view, so holder lists follow the visible panel.
            RebuildOrgFilters(selectedPanelType);
        }

        private void Init([NotNull]IList<IDCViewDescriptor> allDCs)
        {
            foreach(var typeHolder in allHolders)
            {
                // Clearing removes every holder, including "all". The "all" bucket is reseeded
                // right away because AddDC writes into it without checking.
                organizationHolders[typeHolder.Key].Clear();
                organizationDCs[typeHolder.Key].Clear();
                organizationDCs[typeHolder.Key][typeHolder.Value.Key] = new Dictionary<Guid, IDCViewDescriptor>();
            }
            // Re-registering the "all" holders raises OrganizationHolderAdded for the selected
            // type, so the UI list is refilled from scratch.
            foreach(var kvp in allHolders)
                AddHolder(kvp.Value);
            foreach(var dcDescriptor in allDCs)
                AddDC(dcDescriptor);
        }

        private void AddHolder(OrganizationHolder holder)
        {
            organizationHolders[holder.DCType][holder.Key] = holder;
            // Events fire only for the selected panel type. Other types' lists reach the UI
            // through RebuildOrgFilters when their panel is selected.
            if(holder.DCType == selectedPanelType)
                uiContext.Send(new MethodInvoker(() => { OrganizationHolderAdded(holder); }));
        }

        private void RemoveHolder(OrganizationHolder holder)
        {
            organizationHolders[holder.DCType].Remove(holder.Key);
            if(holder.DCType == selectedPanelType)
                uiContext.Send(new MethodInvoker(() => { OrganizationHolderRemoved(holder); }));
        }

        private OrganizationHolder[] GetOrganizationHolders(DCType panelType)
        {
            var holders = new List<OrganizationHolder>();
            foreach(var holder in organizationHolders[panelType].Values)
                if(holder.Key == string.Empty || holder.DCType == panelType)
                    holders.Add(holder);
            // Returns a new array, so listeners get a snapshot that later map changes do not
            // alter.
            return holders.ToArray();
        }


        private string GetOrganizationKey([NotNull]IDCViewDescriptor dc)
        {
            return GetPresentation(dc).GetOrganizationKey(dc);
        }

        private string GetOrganizationTitle(IDCViewDescriptor dc)
        {
            return GetPresentation(dc).GetOrganizationTitle(dc);
        }

        private bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
        {
            return GetPresentation(dc).HolderTitleCanbeUpdated(dc);
        }

        private OrganizationFilterDCPresentation GetPresentation(IDCViewDescriptor dc)
        {
            // Organization key, title and title-update policy all come from the presentation for
            // the descriptor's type.
            return presentationFactory.Get(dc.DCType).OrganizationFilterDataProviderPresentation;
        }

        private bool IsAcceptedForActiveOrganization(IDCViewDescriptor dc)
        {
            // Without an active holder nothing is accepted, so GetDCDescriptors and the change
            // notifications report nothing.
            if(activeOrganization == null)
                return false;
            var dcType = dc.DCType;
            // The active "all" holder of type A accepts every type A descriptor. An organization
            // holder accepts only descriptors of its own type whose key equals its Key; any type B
            // descriptor fails both checks.
            return activeOrganization.IsMatched(GetAllHolder(dcType).Key, dcType) || activeOrganization.IsMatched(GetOrganizationKey(dc), dcType);
        }

        private void FireOrganizationHolderActivated(OrganizationHolder holder)
        {
            uiContext.Send(new MethodInvoker(() => { OrganizationHolderActivated(holder); }));
        }

        /// <summary>
        /// Equality, hash code and == use Key, title, DCType and the mixed flag. A holder that
        /// becomes mixed no longer equals its earlier copy.
        /// </summary>
        public class OrganizationHolder : IEquatable<OrganizationHolder>
        {
            public OrganizationHolder(DCType dcType, string key, string title)
            {
                DCType = dcType;
                Key = key;
                this.title = title;
            }

            /// <summary>
            /// The first non-empty title is kept. Any later different title sets the mixed flag for
            /// good. For example, title "X" followed by update "Y" sets mixed, and a later update
            /// back to "X" does not clear it.
            /// </summary>
            public void UpdateTitle(string titleNew)
            {
                if(string.IsNullOrEmpty(title))
                {
                    title = titleNew;
                    return;
                }
                if(title != titleNew)
                    mixed = true;
            }

            public override string ToString()
            {
                return Title;
            }

            public bool IsMatched(string key, DCType dcType)
            {
                return Key == key && DCType == dcType;
            }

            public DCType DCType { get; private set; }

            public string Key { get; private set; }

            public string Title
            {
                get
                {
                    // Falls back to Key when the title is empty or mixed, so the UI still has a
                    // label.
                    return !string.IsNullOrEmpty(title) && !mixed ? title : Key;
                }
            }

            #region Equality definitions

            public bool Equals(OrganizationHolder organizationHolder)
            {
                // The null test goes through the overloaded == and the static object.Equals, which
                // handles null before calling any override, so it does not recurse.
                if(organizationHolder == null) return false;
                if(!Equals(Key, organizationHolder.Key)) return false;
                if(!Equals(title, organizationHolder.title)) return false;
                if(!Equals(DCType, organizationHolder.DCType)) return false;
                if(!Equals(mixed, organizationHolder.mixed)) return false;

                return true;
            }

            public override bool Equals(object obj)
            {
                if(ReferenceEquals(this, obj)) return true;
                // Non-holders become null through "as" and compare unequal.
                return Equals(obj as OrganizationHolder);
            }

            public override int GetHashCode()
            {
                // Combines the same four values as Equals with a multiplier of 29. The int
                // arithmetic wraps silently in the default unchecked context.
                var result = Key.GetHashCode();
                result = 29 * result + title.GetHashCode();
                result = 29 * result + DCType.GetHashCode();
                result = 29 * result + mixed.GetHashCode();
                return result;
            }

            public static bool operator !=(OrganizationHolder organizationHolder1, OrganizationHolder organizationHolder2)
            {
                // object.Equals treats two nulls as equal and one null as unequal, then calls the
                // Equals(object) override.
                return !Equals(organizationHolder1, organizationHolder2);
            }

            public static bool operator ==(OrganizationHolder organizationHolder1, OrganizationHolder organizationHolder2)
            {
                return Equals(organizationHolder1, organizationHolder2);
            }

            #endregion

            #region Private fields

            private string title;
            /// <summary>
            /// Set by UpdateTitle when descriptors of one organization report different titles. It
            /// makes Title return Key.
            /// </summary>
            private bool mixed;

            #endregion
        }

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event Action<OrganizationHolder> OrganizationHolderAdded = delegate { };
        public event Action<OrganizationHolder> OrganizationHolderUpdated = delegate { };
        public event Action<OrganizationHolder> OrganizationHolderRemoved = delegate { };
        public event Action<OrganizationHolder[]> OrganizationHoldersRebuilded = delegate { };
        public event Action<OrganizationHolder> OrganizationHolderActivated = delegate { };
        public event Action Cleared = delegate { };

        #region Private fields

        [NotNull]
        private readonly IDCPresentationFactory presentationFactory;
        /// <summary>
        /// Maps type to organization key to descriptor Id. Under each type's "all" holder key sits
        /// a bucket with every descriptor of that type.
        /// </summary>
        private readonly Dictionary<DCType, Dictionary<string, Dictionary<Guid, IDCViewDescriptor>>> organizationDCs = new Dictionary<DCType, Dictionary<string, Dictionary<Guid, IDCViewDescriptor>>>();
        /// <summary>
        /// Maps type to organization key to holder, including that type's "all" holder. Holders are
        /// always stored under their own DCType.
        /// </summary>
        private readonly Dictionary<DCType, Dictionary<string, OrganizationHolder>> organizationHolders = new Dictionary<DCType, Dictionary<string, OrganizationHolder>>();
        /// <summary>
        /// Holds the holder last chosen per type. It is restored when that panel's list is rebuilt,
        /// or after removals and parent rebuilds.
        /// </summary>
        private readonly Dictionary<DCType, OrganizationHolder> panelFilters = new Dictionary<DCType, OrganizationHolder>();
        private readonly Dictionary<DCType, OrganizationHolder> allHolders = new Dictionary<DCType, OrganizationHolder>();

        /// <summary>
        /// Set only by the view-selection handler, and used to pick which type's buckets and holder
        /// events apply.
        /// </summary>
        private DCType selectedPanelType;
        /// <summary>
        /// Null until the first selection, and again briefly during a parent rebuild. While null,
        /// no descriptor is accepted.
        /// </summary>
        [CanBeNull]
        private OrganizationHolder activeOrganization;

        #endregion
    }
}
