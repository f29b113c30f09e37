/*
 * Holds one domain record keyed by a string Id, with its auth settings, feature settings, trial
 * restrictions, billing account identifiers, tariff dates and soft-removal state. The static
 * Create overloads generate a conference secret key with IdGenerator and pass it to the internal
 * constructor. That constructor stamps UTC creation and modification times, starts the tariff at
 * the creation instant and gives each billing account a new GUID string. Later changes go through
 * the Set* methods, whose private setters keep them the only writers. Removal is a flag that
 * Restore clears.
 */
using System;
using System.Linq;
using Backyard.Data;
using Newtonsoft.Json;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Billing;
using TelnoVik.Talk.Billing.Domain;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class UserDomain : IHasPrimaryKey<string>
    {
        /// <summary>
        /// CreatedDate and Modified each read DateTime.UtcNow separately, so they can differ by a
        /// few ticks.
        /// </summary>
        internal UserDomain(string id, string friendlyName, string title, UserDomainAuthInfo authInfo, string conferenceSecretKey, bool editableUserProfile)
        {
            Id = id;
            FriendlyName = friendlyName;
            Title = title;
            AuthInfo = authInfo;
            ConferenceSecretKey = conferenceSecretKey;
            EditableUserProfile = editableUserProfile;

            CreatedDate = DateTime.UtcNow;
            Modified = DateTime.UtcNow;
            // Because IsTariffValid compares dates only, a new domain counts as having a valid
            // tariff for the rest of its creation day in UTC. From the next day it is invalid
            // until SetTariffValidUntil moves the date.
            TariffValidUntil = CreatedDate;

            // The two billing accounts get independent GUIDs, so they never share a value on a
            // newly created domain.
            BillingAccount = Guid.NewGuid().ToString();

            StreamBillingAccount = Guid.NewGuid().ToString();

            CsiLinks = [];

            Features = new DomainFeatures();

            TrialRestrictions = new TrialRestrictions();
        }

        /// <summary>
        /// Only the property initializers run here, so TrialRestrictions and CsiLinks are non-null
        /// while Features, AuthInfo, billing accounts and every date keep their defaults.
        /// </summary>
        public UserDomain()
        {
        }

        [Obsolete(@"Не использовать это свойство. Оно не имеет особого смысла. У домена есть адреса на которых он работает. Планируется к удалению")]
        public string FriendlyName { get; private set; }

        public string Title { get; set; }
        public UserDomainAuthInfo AuthInfo { get; private set; }

        public DomainFeatures Features { get; private set; }

        public TrialRestrictions TrialRestrictions { get; set; } = new TrialRestrictions();

        public UserDomainCsiLink[] CsiLinks { get; private set; } = [];

        public BillingSubscriptionsCache SubscriptionsCache { get; private set; }

        public string AvatarPackName { get; set; }

        public string ConferenceSecretKey { get; private set; }

        public bool AccessByEmail { get; set; }

        public bool DisableExperiments { get; set; }

        public bool IsDefaultDomain { get; private set; }

        public bool EditableUserProfile { get; set; }

        public DateTime CreatedDate { get; private set; }

        public DateTime? Modified { get; internal set; }

        public DateTime? TariffValidUntil { get; private set; }
        public DateTime? DemoTariffValidUntil { get; private set; }

        /// <summary>
        /// A null date means invalid. Otherwise any time on a day keeps the tariff valid through
        /// that whole UTC day, because only the Date parts are compared.
        /// </summary>
        public bool IsTariffValid => TariffValidUntil.HasValue && (TariffValidUntil.Value.Date >= DateTime.UtcNow.Date);

        public bool IsRemoved { get; private set; }

        public string MainOrigin { get; set; }
        public bool RedirectOnlyConferenceToMainOrigin { get; set; }

        public DateTime? RemovedDate { get; internal set; }
        public string RemovedByUserId { get; private set; }

        public string Id { get; internal set; }

        public bool IsRootDomain { get; set; }
        public bool IsKonturDomain { get; set; }
        public bool IsTestDomain { get; set; }
        public string BillingAccount { get; private set; }
        public string BillingActivationCode { get; private set; }
        public string StreamBillingAccount { get; private set; }
        public bool? IsCorpAuto { get; private set; }
        public bool? IsCorpManual { get; private set; }
        public bool MigrateUserRolesCompleted { get; set; }

        public UserPropertyType[] EditableUserProperties { get; private set; }
        public RoomModeratorType DefaultRoomModeratorType { get; private set; }

        public DateTime? PlannedAddressesRemovedDate { get; set; }
        public bool IsAddressesRemoved { get; set; }

        public static UserDomain Create(string friendlyName, string title, UserDomainAuthInfo authInfo, bool editableUserProfile = false)
        {
            // The id passed on is null, and only code in this assembly can assign Id later, since
            // its setter is internal.
            return Create(null, friendlyName, title, authInfo, editableUserProfile);
        }

        public static UserDomain Create(string id, string friendlyName, string title, UserDomainAuthInfo authInfo, bool editableUserProfile = false)
        {
            // Each call generates a fresh key, so two domains created the same way still get
            // separate conference keys.
            var conferenceSecretKey = IdGenerator.Generate(32);
            return new UserDomain(id, friendlyName, title, authInfo, conferenceSecretKey, editableUserProfile);
        }

        public void SetFeatures(DomainFeatures domainFeatures)
        {
            Features = domainFeatures;
        }

        public void SetSubscriptionsCache(BillingSubscriptionsCache subscriptionsCache)
        {
            SubscriptionsCache = subscriptionsCache;
        }

        public void SetIsCorpAuto(bool isCorpAuto)
        {
            IsCorpAuto = isCorpAuto;
        }

        public void SetIsTestDomain(bool isTestDomain)
        {
            IsTestDomain = isTestDomain;

            // Turning test mode on also switches off the billing feature when one is present.
            // Setting the flag to false does not switch billing back on.
            if (IsTestDomain && Features.Billing != null)
                Features.Billing.SwitchOff();
        }

        public void SetTariffValidUntil(DateTime? tariffValidUntil)
        {
            TariffValidUntil = tariffValidUntil;
        }

        public void SetDemoTariffValidUntil(DateTime? demotariffValidUntil)
        {
            DemoTariffValidUntil = demotariffValidUntil;
        }

        /// <summary>
        /// Only VCS and Stream are accepted, and any other product throws ArgumentException.
        /// Nothing in this class sets either flag back to false.
        /// </summary>
        public void DisableTrial(BillingProduct billingProduct)
        {
            switch (billingProduct)
            {
                case BillingProduct.VCS:
                    TrialRestrictions.VcsTrialDisabled = true;
                    break;
                case BillingProduct.Stream:
                    TrialRestrictions.StreamTrialDisabled = true;
                    break;
                default:
                    throw new ArgumentException($"Unknown billing product: {billingProduct}");
            }
        }

        [Obsolete("Хранение кодов активации переехало в коллекцию activationHistory")]
        public void SetBillingActivationCode(string code)
        {
            BillingActivationCode = code;
        }

        public void SetFriendlyName(string newFriendlyName)
        {
            FriendlyName = newFriendlyName;
        }

        /// <summary>
        /// Calling this again overwrites the removal time and user with the latest call's values.
        /// </summary>
        public void MarkAsRemoved(string removedBy)
        {
            IsRemoved = true;
            RemovedDate = DateTime.UtcNow;
            RemovedByUserId = removedBy;
        }

        public void Restore()
        {
            IsRemoved = false;
            RemovedDate = null;
            RemovedByUserId = null;
        }

        public bool IsUserPropertyEditable(UserPropertyType propertyType)
        {
            // A null list falls back to DefaultEditableUserProperties.ByUser. An empty array is
            // not null, so it makes every property non-editable.
            var editableProperties = EditableUserProperties ?? DefaultEditableUserProperties.ByUser;
            return editableProperties.Contains(propertyType);
        }

        public void SetEditableUserProperties(UserPropertyType[] modifyPropertyTypes)
        {
            EditableUserProperties = modifyPropertyTypes;
        }

        public UserPropertyType[] GetEditableUserProperties()
        {
            return EditableUserProperties ?? DefaultEditableUserProperties.ByUser;
        }

        public string ToUserFriendlyName()
        {
            return FriendlyName;
        }

        public void SetAuthInfo(UserDomainAuthInfo newAuthInfo)
        {
            AuthInfo = newAuthInfo;
        }

        public bool IsDemo()
        {
            // This uses the same date-only rule as IsTariffValid: a null date is false, and the
            // demo counts through the whole last UTC day.
            return DemoTariffValidUntil.HasValue && (DemoTariffValidUntil.Value.Date >= DateTime.UtcNow.Date);
        }

        public bool IsDemoOrFree()
        {
            // Returns false when CreatedDate is still default, as after the parameterless
            // constructor. It also returns false when the tariff ends more than eight days after
            // creation, and true otherwise, including a null tariff. Example: created at noon on
            // day 0 with a tariff until noon on day 8 gives true, while one second past that gives
            // false.
            return !(CreatedDate == default(DateTime) || (TariffValidUntil != null && TariffValidUntil > CreatedDate.AddDays(7 + 1)));
        }

        public const int DefaultActualityPeriod = 7;
    }

    public class UserDomainProduct
    {
        public static readonly string[] DefaultProductIds =
            [
                "talk",
                "stream"
            ];

        public string ProductId { get; set; }
    }
}
