/*
 * Defines the users-groups feature in two shapes that convert into each other. Options hold the
 * enabled flag and the create and edit access levels. Settings add availability taken from a
 * feature limit. Create merges a limit's availability with options, and CreateLimit and
 * CreateOptions split a settings object back into those parts. Every default path uses All for
 * creating and OnlyOwners for editing.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public sealed class UsersGroupsFeatureOptions : FeatureOptions, IFeatureOptions<UsersGroupsFeatureOptions>
    {
        public UsersGroupsCreateAccess CreateAccess { get; set; }
        public UsersGroupsEditAccess EditAccess { get; set; }

        public UsersGroupsFeatureOptions(bool enabled, UsersGroupsCreateAccess createAccess, UsersGroupsEditAccess editAccess)
            : base(enabled)
        {
            CreateAccess = createAccess;
            EditAccess = editAccess;
        }

        /// <summary>
        /// Default options are enabled and use the same access levels as the settings defaults.
        /// </summary>
        public static UsersGroupsFeatureOptions CreateDefault()
        {
            return new UsersGroupsFeatureOptions(true, UsersGroupsCreateAccess.All, UsersGroupsEditAccess.OnlyOwners);
        }
    }

    [FeatureIdentity(FeatureType.UsersGroups, ProductType.Vcs)]
    public sealed class UsersGroupsFeatureSettings : FeatureSettings, IFeatureSettings<UsersGroupsFeatureSettings, UsersGroupsFeatureLimit, UsersGroupsFeatureOptions>
    {
        [JsonConstructor]
        private UsersGroupsFeatureSettings(bool available, bool enabled, UsersGroupsCreateAccess createAccess, UsersGroupsEditAccess editAccess)
            : base(available, enabled)
        {
            CreateAccess = createAccess;
            EditAccess = editAccess;
        }

        public UsersGroupsCreateAccess CreateAccess { get; set; }
        public UsersGroupsEditAccess EditAccess { get; set; }

        /// <summary>
        /// Default settings pair enabled true with available false.
        /// </summary>
        public static UsersGroupsFeatureSettings CreateDefault()
        {
            return new UsersGroupsFeatureSettings(false, true, UsersGroupsCreateAccess.All, UsersGroupsEditAccess.OnlyOwners);
        }

        /// <summary>
        /// Availability comes only from the limit; enabled and both access levels come from the
        /// options.
        /// </summary>
        public static UsersGroupsFeatureSettings Create(UsersGroupsFeatureLimit limit, UsersGroupsFeatureOptions options)
        {
            return new UsersGroupsFeatureSettings(limit.Available, options.Enabled, options.CreateAccess, options.EditAccess);
        }

        public UsersGroupsFeatureLimit CreateLimit()
        {
            return new UsersGroupsFeatureLimit(Available);
        }

        public UsersGroupsFeatureOptions CreateOptions()
        {
            return new UsersGroupsFeatureOptions(Enabled, CreateAccess, EditAccess);
        }

        /// <summary>
        /// Ignores any earlier access choices and resets them to All and OnlyOwners.
        /// </summary>
        public static UsersGroupsFeatureSettings Create(bool available, bool enabled)
        {
            return new UsersGroupsFeatureSettings(available, enabled, UsersGroupsCreateAccess.All, UsersGroupsEditAccess.OnlyOwners);
        }
    }
}
