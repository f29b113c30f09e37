/*
 * Models a user domain: identity and names, auth info, feature settings and options, billing
 * accounts, tariff and demo validity, removal state, and restrictions. A new domain is built
 * through Create, which generates a conference secret key and fills defaults in the internal
 * constructor. The parameterless constructor only initializes the restriction, link and
 * custom-setting objects. After that, setters and Set methods replace single values, and none of
 * them updates Modified.
 */
using Backyard.Data;
using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UserDomain : IHasPrimaryKey<string>
    {
        /// <summary>
        /// Both restriction objects are created here and again in the internal constructor, so
        /// either construction path yields non-null defaults.
        /// </summary>
        public TrialRestrictions TrialRestrictions { get; set; } = new TrialRestrictions();

        public UpsaleRestrictions UpsaleRestrictions { get; set; } = new UpsaleRestrictions();

        /// <summary>
        /// Starts as an empty array in both constructors and has no setter outside the class.
        /// </summary>
        public UserDomainCsiLink[] CsiLinks { get; private set; } = Array.Empty<UserDomainCsiLink>();

        public CustomSettings CustomSettings { get; set; } = new CustomSettings();

        public UserDomain()
        {
        }

        internal UserDomain(string id, string friendlyName, string title, UserDomainAuthInfo authInfo, string conferenceSecretKey, bool editableUserProfile)
        {
            Id = id;
            FriendlyName = friendlyName;
            Title = title;
            AuthInfo = authInfo;
            ConferenceSecretKey = conferenceSecretKey;
            EditableUserProfile = editableUserProfile;
            // CreatedDate and Modified each read the clock separately, so they can differ
            // slightly; TariffValidUntil copies CreatedDate, which makes IsTariffValid true for
            // the rest of the creation day in UTC.
            CreatedDate = DateTime.UtcNow;
            Modified = DateTime.UtcNow;
            TariffValidUntil = CreatedDate;
            // Two independent GUID strings, so the stream billing account differs from the main
            // billing account.
            BillingAccount = Guid.NewGuid().ToString();
            StreamBillingAccount = Guid.NewGuid().ToString();
            CsiLinks = Array.Empty<UserDomainCsiLink>();
            // Features start empty while FeatureOptions take their defaults; SetIsTestDomain
            // dereferences FeatureOptions.Billing without a null check, so it must be present.
            Features = new DomainFeatures();
            FeatureOptions = DomainFeatureOptions.CreateDefault();
            TrialRestrictions = new TrialRestrictions();
            UpsaleRestrictions = new UpsaleRestrictions();
            CustomSettings = new CustomSettings();
        }

        public string FriendlyName { get; private set; } = default!;

        public string Title { get; set; } = default!;

        public UserDomainAuthInfo AuthInfo { get; private set; } = default!;

        public DomainFeatures Features { get; private set; } = default!;

        public DomainFeatureOptions FeatureOptions { get; private set; } = default!;

        public BillingSubscriptionsCache? SubscriptionsCache { get; private set; }

        public string AvatarPackName { get; set; } = default!;

        public string ConferenceSecretKey { get; private set; } = default!;

        public bool AccessByEmail { get; set; }

        public bool DisableExperiments { get; set; }

        public bool IsDefaultDomain { get; private set; }

        public bool EditableUserProfile { get; set; }

        public DateTime CreatedDate { get; private set; }

        /// <summary>
        /// Set to the creation time by the internal constructor; the internal setter lets other
        /// code in the assembly change it.
        /// </summary>
        public DateTime? Modified { get; internal set; }

        public DateTime? TariffValidUntil { get; private set; }

        public DateTime? DemoTariffValidUntil { get; private set; }

        /// <summary>
        /// Compares UTC calendar dates only, so a limit at any time today still counts; e.g. a
        /// value of yesterday at 23:59 gives false, and null gives false.
        /// </summary>
        public bool IsTariffValid => TariffValidUntil.HasValue && TariffValidUntil.Value.Date >= DateTime.UtcNow.Date;

        public bool IsRemoved { get; private set; }

        public string? MainOrigin { get; set; }
        public bool RedirectOnlyConferenceToMainOrigin { get; set; }

        public DateTime? RemovedDate { get; internal set; } = null!;

        public string? RemovedByUserId { get; private set; } = null!;

        public string Id { get; internal set; } = default!;

        public bool IsRootDomain { get; set; }

        /// <summary>
        /// Домен, у которого есть поддержка выбора email компании в личном кабинете
        /// </summary>
        public bool IsKonturDomain { get; set; }

        public bool IsTestDomain { get; set; }

        public string? BillingAccount { get; private set; } = default!;

        public string? BillingActivationCode { get; private set; } = default!;

        public string? StreamBillingAccount { get; private set; } = default!;

        public bool? IsCorpAuto { get; private set; }

        public bool? IsCorpManual { get; private set; }

        public bool MigrateUserRolesCompleted { get; set; }

        public UserPropertyType[]? EditableUserProperties { get; private set; }

        public RoomModeratorType DefaultRoomModeratorType { get; private set; }
        
        public DateTime? PlannedAddressesRemovedDate { get; set; }

        public bool IsAddressesRemoved { get; set; }

        public bool IsSubscriptionMigrated { get; set; }

        public bool EnableNewSubscriptionsScheme { get; set; }

        public bool CompareFeatureEnrichers { get; set; }

        [Obsolete("Временный костыль для определения зарубежных доменов")]
        public bool IsInternational { get; set; }

        public static UserDomain Create(string friendlyName, string title, UserDomainAuthInfo authInfo, bool editableUserProfile = false)
        {
            // Passes a null id, so the domain's Id stays null after construction.
            return Create(null, friendlyName, title, authInfo, editableUserProfile);
        }

        public static UserDomain Create(string? id, string friendlyName, string title, UserDomainAuthInfo authInfo, bool editableUserProfile = false)
        {
            // A conference secret key is generated here on each call and handed to the
            // constructor, which stores it behind a private setter.
            var conferenceSecretKey = IdGenerator.Generate(32);
            return new UserDomain(id, friendlyName, title, authInfo, conferenceSecretKey, editableUserProfile);
        }

        public void SetFeatures(DomainFeatures domainFeatures)
        {
            Features = domainFeatures;
        }

        public void SetFeatureOptions(DomainFeatureOptions options)
        {
            FeatureOptions = options;
        }

        public void SetSubscriptionsCache(BillingSubscriptionsCache subscriptionsCache)
        {
            SubscriptionsCache = subscriptionsCache;
        }

        public void SetIsCorpAuto(bool isCorpAuto)
        {
            IsCorpAuto = isCorpAuto;
        }

        public void SetIsCorpManual(bool isCorpManual)
        {
            IsCorpManual = isCorpManual;
        }

        /// <summary>
        /// Only switching to a test domain has an effect: billing is turned off in FeatureOptions
        /// after subscription migration, and otherwise in Features when a billing feature exists;
        /// setting false does not re-enable billing.
        /// </summary>
        public void SetIsTestDomain(bool isTestDomain)
        {
            IsTestDomain = isTestDomain;
            if (!IsTestDomain)
                return;
            if (IsSubscriptionMigrated)
                FeatureOptions.Billing.Enabled = false;
            else
                Features.Billing?.SwitchOff();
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
        /// Only Stream and VCS are handled; any other product throws ArgumentException, so
        /// MessengerTrialDisabled is never set here.
        /// </summary>
        public void DisableTrial(BillingProduct billingProduct)
        {
            switch (billingProduct)
            {
                case BillingProduct.Stream:
                    TrialRestrictions.StreamTrialDisabled = true;
                    return;
                case BillingProduct.VCS:
                    TrialRestrictions.VcsTrialDisabled = true;
                    return;
                default:
                    throw new ArgumentException($"Unknown billing product: {billingProduct}");
            }
        }

        [Obsolete("Хранение кодов активации переехало в коллекцию activationHistory")]
        public void SetBillingActivationCode(string? code)
        {
            BillingActivationCode = code;
        }

        public void SetFriendlyName(string newFriendlyName)
        {
            FriendlyName = newFriendlyName;
        }

        /// <summary>
        /// Records the removal time in UTC and who removed the domain; Restore clears all three
        /// values, so a restored domain keeps no trace of the removal.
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

        /// <summary>
        /// A null list falls back to DefaultEditableUserProperties.ByUser, while an empty array
        /// means no property is editable.
        /// </summary>
        public bool IsUserPropertyEditable(UserPropertyType propertyType)
        {
            var editableProperties = EditableUserProperties ?? DefaultEditableUserProperties.ByUser;
            return editableProperties.Contains(propertyType);
        }

        public void SetEditableUserProperties(UserPropertyType[] modifyPropertyTypes)
        {
            EditableUserProperties = modifyPropertyTypes;
        }

        /// <summary>
        /// Returns the same fallback as IsUserPropertyEditable, so callers see the default list
        /// when none has been set.
        /// </summary>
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
            // Applies the same UTC date-only check as IsTariffValid to the demo limit; null means
            // the domain is not a demo.
            return DemoTariffValidUntil.HasValue && DemoTariffValidUntil.Value.Date >= DateTime.UtcNow.Date;
        }
    }
}
