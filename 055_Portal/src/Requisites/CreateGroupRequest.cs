/*
 * Carries a group id and its requisites, with the "base/name" requisite serving as the group's
 * name. The Requisites setter carries an existing name over to any replacement set, so the
 * obsolete Name property and constructor, which read and write that entry, stay in step with later
 * assignments.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Portal.Requisites
{
    public class CreateGroupRequest : IRequisitesEntity
    {
        private Requisites requisitesInternal;

        [Obsolete("Use base/name requisite instead of name parameter")]
        public CreateGroupRequest(Guid groupId, Requisites requisites, string name)
        {
            GroupId = groupId;
            // A null set becomes empty so the name has somewhere to go; a non-null name then
            // overwrites any "base/name" already in it.
            Requisites = requisites ?? new Requisites();
            if (name != null)
            {
                Requisites["base/name"] = name;
            }
        }

        [JsonConstructor]
        public CreateGroupRequest(Guid groupId, Requisites requisites)
        {
            GroupId = groupId;
            Requisites = requisites;
        }

        public Guid GroupId { get; }

        [Obsolete("Use base/name requisite instead of name parameter")]
        public string Name
        {
            get { return Requisites?.GetValueOrNull("base/name"); }
            set
            {
                if (value != null)
                {
                    if (Requisites == null)
                        Requisites = new Requisites();
                    Requisites["base/name"] = value;
                }
                else
                {
                    if (Requisites != null && Requisites.Keys.Contains("base/name"))
                        Requisites.Remove("base/name");
                }
            }
        }

        public Requisites Requisites
        { 
            get => requisitesInternal;
            set
            {
                var oldName = requisitesInternal?.GetValueOrNull("base/name");

                requisitesInternal = value;

                // Example: the current set has "base/name" = "A" and the new value lacks it or is
                // null; "A" is written into the new set, or into a fresh one if the value was
                // null.
                if (oldName != null && requisitesInternal?.GetValueOrNull("base/name") == null)
                {
                    requisitesInternal ??= new Requisites();
                    requisitesInternal["base/name"] = oldName;
                }
            }
        }
    }
}
