/*
 * Request and response models for an orders API, grouped into V0 and V1 namespaces for orders,
 * discounts, delivery, bill positions, tariffs, goods, tariff policy, product info and product
 * catalog. Nearly all types are plain property bags read from JSON request bodies or written into
 * responses. Input rules are declared with DataAnnotations attributes and Newtonsoft JsonProperty
 * Required flags, and whatever validation the host runs checks them. Only a few members carry
 * logic: OrderTariffForm.Flatten walks nested modifiers, the ApiBasePrice hierarchy routes through
 * a custom JSON converter, and a private attribute validates every element of an enum array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using TelnoVik.Billy.Core.Serialization.CustomSerialization;
using System.ComponentModel.DataAnnotations;
using NodaTime;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs.Discounts;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs.Goods;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.TariffPolicy;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductInfo;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductCatalog;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders
{
    /// <summary>
    /// Same shape as the V0 OrderTariff at the end of this document plus Settings; inside this
    /// namespace the simple name OrderTariff binds to this class, while V0 Order.Tariffs binds to
    /// the V0 one.
    /// </summary>
    public class OrderTariff
    {
        public Guid OrderPackageId { get; set; }
        public Guid? MasterOrderPackageId { get; set; }
        public Guid? ChangedPackageId { get; set; }
        public OrderType OrderType { get; set; }
        public string ProductId { get; set; }
        public DateTime LastEditDate { get; set; }
        public string TariffId { get; set; }
        public string TariffName { get; set; }
        public Guid? RecipientId { get; set; }
        public Guid? AccountId { get; set; }
        public OrderTariffPrice Price { get; set; }
        public OrderTariffSetting[] Settings { get; set; }
    }

    /// <summary>
    /// Non-nullable decimals and Guid here read as 0 and Guid.Empty when a JSON payload omits them.
    /// </summary>
    public class OrderTariffPrice
    {
        public decimal Amount { get; set; }
        public decimal OriginalAmount { get; set; }
        public Guid VendorId { get; set; }
        public PriceZone PriceZone { get; set; }
    }

    /// <summary>
    /// The required modifier makes the compiler reject any object initializer in C# code that
    /// leaves Type or Values unset.
    /// </summary>
    public class OrderTariffSetting
    {
        public required string Type { get; set; }
        public required string[] Values { get; set; }
    }

    public class Partner
    {
        public string Code { get; set; }
    }

    /// <summary>
    /// Same fields as OrderTariff minus LastEditDate, Price and Settings.
    /// </summary>
    public class SavedOrderTariff
    {
        public Guid OrderPackageId { get; set; }
        public Guid? MasterOrderPackageId { get; set; }
        public Guid? ChangedPackageId { get; set; }
        public OrderType OrderType { get; set; }
        public string ProductId { get; set; }
        public string TariffId { get; set; }
        public string TariffName { get; set; }
        public Guid? RecipientId { get; set; }
        public Guid? AccountId { get; set; }
    }

    public class UnavailableProduct
    {
        public string ProductId { get; set; }
        public ProductUnavailableReasonType Reason { get; set; }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Discounts
{
    /// <summary>
    /// Id carries both flags because [Required] alone never fails on a non-nullable Guid;
    /// JsonProperty Required.Always makes deserialization fail when Id is absent or null in the
    /// JSON.
    /// </summary>
    public class AddOrderDiscountForm
    {
        [Required, JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public Guid Id { get; set; }
        [Required]
        public string Key { get; set; }
        /// <summary>
        /// Value and UnitType are both nullable, so a discount form may carry neither.
        /// </summary>
        public decimal? Value { get; set; }
        public UnitType? UnitType { get; set; }
        public string[] ProductIds { get; set; }
        /// <summary>
        /// Required only rejects a null array; an empty OrderPackageIds array passes.
        /// </summary>
        [Required]
        public Guid[] OrderPackageIds { get; set; }
    }

    public class AddOrderDiscountsForm
    {
        [Required]
        public AddOrderDiscountForm[] Discounts { get; set; }
    }

    /// <summary>
    /// Immutable result model: every property is get-only and set once in the constructor, and the
    /// arrays are stored as passed in.
    /// </summary>
    public class ApplicableDiscountModel
    {
        /// <summary>
        /// value and unitType are optional trailing parameters that default to null.
        /// </summary>
        public ApplicableDiscountModel(string key, string title, DiscountType type, string[] productIds, Guid[] orderPackageIds, decimal? value = null, UnitType? unitType = null)
        {
            Key = key;
            Title = title;
            Type = type;
            ProductIds = productIds;
            OrderPackageIds = orderPackageIds;
            Value = value;
            UnitType = unitType;
        }

        public string Key { get; }
        public string Title { get; }
        public DiscountType Type { get; }
        public string[] ProductIds { get; }
        public decimal? Value { get; }
        public UnitType? UnitType { get; }
        public Guid[] OrderPackageIds { get; }
    }

    /// <summary>
    /// Pairs the discounts that can be applied with those that are blocked, each as its own array.
    /// </summary>
    public class ApplicableDiscountsModel
    {
        public ApplicableDiscountsModel(ApplicableDiscountModel[] applicableDiscounts, BlockedDiscountModel[] blockedDiscounts)
        {
            ApplicableDiscounts = applicableDiscounts;
            BlockedDiscounts = blockedDiscounts;
        }

        public ApplicableDiscountModel[] ApplicableDiscounts { get; }
        public BlockedDiscountModel[] BlockedDiscounts { get; }
    }

    /// <summary>
    /// Same fields as ApplicableDiscountModel plus BlockedBy; blockedBy sits before the optional
    /// value and unitType, so positional calls must pass it sixth.
    /// </summary>
    public class BlockedDiscountModel
    {
        public BlockedDiscountModel(string key, string title, DiscountType type, string[] productIds, Guid[] orderPackageIds, Guid[] blockedBy, decimal? value = null, UnitType? unitType = null)
        {
            Key = key;
            Title = title;
            Type = type;
            ProductIds = productIds;
            OrderPackageIds = orderPackageIds;
            BlockedBy = blockedBy;
            Value = value;
            UnitType = unitType;
        }

        public string Key { get; }
        public string Title { get; }
        public DiscountType Type { get; }
        public string[] ProductIds { get; }
        public decimal? Value { get; }
        public UnitType? UnitType { get; }
        public Guid[] OrderPackageIds { get; }
        public Guid[] BlockedBy { get; }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Delivery
{
    public class DeliveryAvailabilityResponse
    {
        public DeliveryNecessity Necessity { get; set; }
    }

    public class DeliveryContact
    {
        /// <summary>
        /// With AllowEmptyStrings left at its default of false, Required rejects null, empty and
        /// whitespace-only strings here and on Phone.
        /// </summary>
        [Required]
        public string Fio { get; set; }
        [Required]
        public string Phone { get; set; }
    }

    public class GetAvailableDeliveryPointsRequest
    {
        [Required]
        public Location Location { get; set; }
    }

    public class Location
    {
        /// <summary>
        /// Region must be a non-blank string; City has no attribute and may be null or empty.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string Region { get; set; }
        public string City { get; set; }
    }

    /// <summary>
    /// Strategy and DeliverySalePointId are value types, so missing JSON values become the enum's
    /// zero value and Guid.Empty without any validation error.
    /// </summary>
    public class OrderDelivery
    {
        public DeliveryStrategy Strategy { get; set; }
        public Guid DeliverySalePointId { get; set; }
        /// <summary>
        /// Only null fails; an empty Contacts array passes.
        /// </summary>
        [Required]
        public DeliveryContact[] Contacts { get; set; }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Bills
{
    public class DeleteOrderTariffsForm
    {
        /// <summary>
        /// Required rejects a null array and MinLength(1) rejects an empty one, so [] fails while a
        /// single id passes.
        /// </summary>
        [Required, MinLength(1)]
        public Guid[] OrderTariffIds { get; set; }
    }

    /// <summary>
    /// ProductId, Scenario and Tariff are mandatory; Recipient, DeliverySettings, VendorId and
    /// PriceZone may be omitted.
    /// </summary>
    public class OrderPositionForm
    {
        [Required(AllowEmptyStrings = false)]
        public string ProductId { get; set; }
        [Required]
        public ScenarioForm Scenario { get; set; }
        [Required]
        public OrderTariffForm Tariff { get; set; }
        public AbonentForm Recipient { get; set; }
        public DeliverySettings DeliverySettings { get; set; }
        /// <summary>
        /// Being marked Obsolete makes every use of VendorId in C# code raise a compiler warning;
        /// JSON serialization still reads and writes it.
        /// </summary>
        [Obsolete("После переезда на схему работы с доступными СЦ вендорами, выпилить это поле")]
        public Guid? VendorId { get; set; }
        public PriceZone PriceZone { get; set; }
    }

    /// <summary>
    /// A tariff choice for one order package that may nest further tariff forms as modifiers,
    /// forming a tree.
    /// </summary>
    public class OrderTariffForm
    {
        /// <summary>
        /// Yields this form first, then each modifier's own flattened sequence, giving a
        /// depth-first pre-order walk: a tariff A with modifiers B and C, where B has modifier D,
        /// yields A, B, D, C. The sequence is lazy and is rebuilt on every enumeration.
        /// </summary>
        public IEnumerable<OrderTariffForm> Flatten()
        {
            yield return this;

            // The null-coalescing fallback lets a form with Modifiers set to null yield only
            // itself.
            foreach (var modifier in Modifiers?.SelectMany(m => m.Flatten()) ?? Enumerable.Empty<OrderTariffForm>())
                yield return modifier;
        }

        /// <summary>
        /// As on AddOrderDiscountForm.Id, Required.Always is what makes a missing Guid fail, since
        /// a default Guid is never null.
        /// </summary>
        [Required, JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public Guid OrderPackageId { get; set; }
        [Required(AllowEmptyStrings = false)]
        public string TariffId { get; set; }
        /// <summary>
        /// RangeAttribute passes null, so CustomPrice may be omitted; 0 passes and -1 fails.
        /// </summary>
        [Range(0, double.MaxValue)]
        public decimal? CustomPrice { get; set; }
        public Setting[] Settings { get; set; }
        public OrderTariffForm[] Modifiers { get; set; }
    }

    public class ScenarioForm
    {
        /// <summary>
        /// OrderType arrives as a string; null, empty or whitespace values fail with the custom
        /// message.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Сценарий продажи должен быть указан")]
        public string OrderType { get; set; }
        public Guid? OrderPackageId { get; set; }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs
{
    /// <summary>
    /// Unlike OrderTariffPrice, Amount and OriginalAmount here are nullable, and dates may be
    /// absent.
    /// </summary>
    public class BillTariff
    {
        public Guid OrderPackageId { get; set; }
        public Guid BillId { get; set; }
        public string ProductId { get; set; }
        public string TariffId { get; set; }
        public string TariffName { get; set; }
        public TariffType TariffType { get; set; }
        public decimal? Amount { get; set; }
        public decimal? OriginalAmount { get; set; }
        public Discount Discounts { get; set; }
        public TariffGoods Goods { get; set; }
        public TariffSettings Settings { get; set; }
        public Guid? AccountId { get; set; }
        public Guid? RecipientId { get; set; }
        public DateTime? BeginDate { get; set; }
        public DateTime? EndDate { get; set; }
        public State State { get; set; }
        public CustomerPriceZone PriceZone { get; set; }
        public Guid? MasterOrderPackageId { get; set; }
    }

    /// <summary>
    /// TariffsCount is set independently of Tariffs; nothing in this type keeps it equal to the
    /// array length.
    /// </summary>
    public class BillTariffs
    {
        public int TariffsCount { get; set; }
        public BillTariff[] Tariffs { get; set; }
    }

    #region Common
    public class CustomerPriceZone
    {
        public Guid FiasId { get; set; }
    }

    public class TariffSettings
    {
        public int Count { get; set; }
    }
    #endregion Common
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs.Goods
{
    public class Certificate
    {
        public Guid Id { get; set; }
        public string ProductId { get; set; }
    }

    public class Hardware
    {
        public Guid Id { get; set; }
        public string ProductId { get; set; }
    }

    public class License
    {
        public Guid Id { get; set; }
        public string ProductId { get; set; }
    }

    public class Subscription
    {
        public Guid Id { get; set; }
        public string ProductId { get; set; }
    }

    /// <summary>
    /// One array per kind of good; the good types share the same Id and ProductId shape, and arrays
    /// left unset stay null.
    /// </summary>
    public class TariffGoods
    {
        public Subscription[] Subscriptions { get; set; }
        public Certificate[] Certificates { get; set; }
        public Token[] Tokens { get; set; }
        public License[] Licenses { get; set; }
        public Hardware[] Hardwares { get; set; }
    }

    public class Token
    {
        public Guid Id { get; set; }
        public string ProductId { get; set; }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Tariffs.Discounts
{
    /// <summary>
    /// Percent and ruble discounts are kept in separate arrays; either may be null.
    /// </summary>
    public class Discount
    {
        public PercentDiscount[] PercentDiscounts { get; set; }
        public RubleDiscount[] RubleDiscounts { get; set; }
    }

    /// <summary>
    /// Both the rate and the resulting Amount are stored; nothing here derives one from the other.
    /// </summary>
    public class PercentDiscount
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public decimal Percent { get; set; }
        public decimal Amount { get; set; }
    }

    public class RubleDiscount
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public decimal Amount { get; set; }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.TariffPolicy
{
    public class ApiAdditionalInfoModel
    {
        [Required(AllowEmptyStrings = false)]
        public string Id { get; set; }
        [Required]
        public string Value { get; set; }
    }

    /// <summary>
    /// InitialCost is abstract and is read through ApiBasePrice's converter; InitialDuration may be
    /// omitted.
    /// </summary>
    public class ApiAvailableTariffModel
    {
        [Required(AllowEmptyStrings = false)]
        public string TariffId { get; set; }
        [Required]
        public ApiBasePrice InitialCost { get; set; }
        public ApiPeriod InitialDuration { get; set; }
        [Required]
        public ApiSettingWithPriceModel[] Settings { get; set; }
    }

    /// <summary>
    /// Default Newtonsoft deserialization cannot create an abstract class, so this attribute sends
    /// all reading and writing of ApiBasePrice and its subtypes through ApiBasePriceSerializer.
    /// </summary>
    [JsonConverter(typeof(ApiBasePriceSerializer))]
    public abstract class ApiBasePrice
    {
        /// <summary>
        /// Get-only and fixed per subclass (Fix or Open), so input cannot set it; it tells the two
        /// price shapes apart.
        /// </summary>
        [Discriminator(false)]
        public abstract ApiBasePriceType BasePriceType { get; }
    }

    /// <summary>
    /// Fixed price variant carrying a single Cost.
    /// </summary>
    public class ApiFixBasePrice : ApiBasePrice
    {
        public override ApiBasePriceType BasePriceType => ApiBasePriceType.Fix;
        public decimal Cost { get; set; }
    }

    /// <summary>
    /// Open price variant carrying only a lower bound, MinimumCost.
    /// </summary>
    public class ApiOpenBasePrice : ApiBasePrice
    {
        public override ApiBasePriceType BasePriceType => ApiBasePriceType.Open;
        public decimal MinimumCost { get; set; }
    }

    /// <summary>
    /// Period parts are stored separately and not normalized; 12 months stays 12 months rather than
    /// becoming 1 year.
    /// </summary>
    public class ApiPeriod
    {
        public int Years { get; set; }
        public int Months { get; set; }
        public int Weeks { get; set; }
        public int Days { get; set; }
    }

    public class ApiRangeValueLimitModel
    {
        [Required]
        public string Limit { get; set; }
        [Required]
        public bool IncludeLimit { get; set; }
    }

    /// <summary>
    /// EnumDataType fails when OrderType holds a numeric value with no matching enum member, which
    /// plain Required on an enum cannot catch.
    /// </summary>
    public class ApiScenarioModel
    {
        [Required, EnumDataType(typeof(OrderType))]
        public OrderType OrderType { get; set; }
        [Required]
        public ApiAvailableTariffModel[] Tariffs { get; set; }
        public Guid[] OrderPackageIds { get; set; }
    }

    /// <summary>
    /// MinCount and MaxCount are each checked against 0..int.MaxValue on their own; a negative
    /// value fails, and no attribute compares one with the other.
    /// </summary>
    public class ApiSettingModel
    {
        [Required(AllowEmptyStrings = false)]
        public string Type { get; set; }
        public string Name { get; set; }
        [Required]
        public ApiSettingValueModel[] AvailableValues { get; set; }
        public ApiSettingValueRangeModel AvailableValuesRange { get; set; }
        [Required, Range(0, int.MaxValue)]
        public int MinCount { get; set; }
        [Required, Range(0, int.MaxValue)]
        public int MaxCount { get; set; }
        public ValueDataUnit? Unit { get; set; }
    }

    public class ApiSettingPrice
    {
        public decimal Cost { get; set; }
    }

    public class ApiSettingValueModel
    {
        [Required(AllowEmptyStrings = false)]
        public string Id { get; set; }
        [Required]
        public string Title { get; set; }
    }

    /// <summary>
    /// Min, Max and ValueType must all be present for a range to pass validation.
    /// </summary>
    public class ApiSettingValueRangeModel
    {
        [Required]
        public ApiRangeValueLimitModel Min { get; set; }
        [Required]
        public ApiRangeValueLimitModel Max { get; set; }
        [Required]
        public RangeValueType ValueType { get; set; }
    }

    /// <summary>
    /// Same as ApiSettingValueModel plus an optional Price.
    /// </summary>
    public class ApiSettingValueWithPriceModel
    {
        [Required(AllowEmptyStrings = false)]
        public string Id { get; set; }
        [Required]
        public string Title { get; set; }
        public ApiSettingPrice Price { get; set; }
    }

    /// <summary>
    /// Priced counterpart of ApiSettingModel: its AvailableValues carry prices, with the same count
    /// limits.
    /// </summary>
    public class ApiSettingWithPriceModel
    {
        [Required(AllowEmptyStrings = false)]
        public string Type { get; set; }
        public string Name { get; set; }
        public ValueDataUnit? Unit { get; set; }
        [Required]
        public ApiSettingValueWithPriceModel[] AvailableValues { get; set; }
        public ApiSettingValueRangeModel AvailableValuesRange { get; set; }
        [Required, Range(0, int.MaxValue)]
        public int MinCount { get; set; }
        [Required, Range(0, int.MaxValue)]
        public int MaxCount { get; set; }
    }

    /// <summary>
    /// Every array property is Required, which rejects null but accepts an empty array.
    /// </summary>
    public class ApiTariffModel
    {
        [Required(AllowEmptyStrings = false)]
        public string TariffId { get; set; }
        [Required(AllowEmptyStrings = false)]
        public string Title { get; set; }
        [Required]
        public ApiAdditionalInfoModel[] AdditionalInfo { get; set; }
        [Required]
        public ApiSettingModel[] Settings { get; set; }
        [Required]
        public string[] Modifiers { get; set; }
        [Required]
        public string[] RebuyTariffs { get; set; }
        /// <summary>
        /// The property must be present in the JSON, although an empty array still passes.
        /// Each element of the array is checked against the defined ApiTariffClientType values.
        /// </summary>
        [JsonProperty(Required = Newtonsoft.Json.Required.Always), EnumArrayDataType(typeof(ApiTariffClientType), ErrorMessage = "Значение вне диапазона доступных значений")]
        public ApiTariffClientType[] AvailableClientTypes { get; set; }

        /// <summary>
        /// Validates an array by checking each element with one EnumDataTypeAttribute, and
        /// validates a non-array value directly with it.
        /// </summary>
        private sealed class EnumArrayDataTypeAttribute : ValidationAttribute
        {
            private readonly EnumDataTypeAttribute _itemAttribute;

            /// <summary>
            /// One inner attribute is built per instance and reused for every element checked.
            /// </summary>
            public EnumArrayDataTypeAttribute(Type enumType) => _itemAttribute = new EnumDataTypeAttribute(enumType);

            /// <summary>
            /// All over an empty array returns true, so [] passes; one element with no matching
            /// ApiTariffClientType member makes the whole array fail.
            /// </summary>
            public override bool IsValid(object value) =>
                value is Array array ? array.Cast<object>().All(_itemAttribute.IsValid) : _itemAttribute.IsValid(value);
        }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductInfo
{
    /// <summary>
    /// Empty shared base for ModifierInfo and PlatformInfo.
    /// </summary>
    public class CommonInfo
    {
    }

    /// <summary>
    /// Under DataContract serialization only members marked DataMember are written, and the
    /// explicit Name values pin the wire names even if a property is renamed.
    /// </summary>
    [DataContract]
    public class ModifierInfo : CommonInfo
    {
        [DataMember(Name = "DiscountApplicable")]
        public bool DiscountApplicable { get; set; }
        [DataMember(Name = "ModifierId")]
        public string ModifierId { get; set; }
        [DataMember(Name = "ModifierName")]
        public string ModifierName { get; set; }
    }

    [DataContract]
    public class PlatformInfo : CommonInfo
    {
        [DataMember(Name = "PlatformId")]
        public string PlatformId { get; set; }
        [DataMember(Name = "PlatformName")]
        public string PlatformName { get; set; }
    }

    /// <summary>
    /// Carries both a Guid Id and an int ShortId; there is no DataContract, so all public
    /// properties serialize.
    /// </summary>
    public class ProductInfo
    {
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string FullProductName { get; set; }
        public ProductSystem ProductSystem { get; set; }
        public Guid Id { get; set; }
        public int ShortId { get; set; }
        public bool IsArchived { get; set; }
    }

    [DataContract]
    public class ResourceDescription
    {
        [DataMember(Name = "ProductId")]
        public string ProductId { get; set; }
        [DataMember(Name = "NamedId")]
        public string NamedId { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        [DataMember(Name = "ParentNamedId")]
        public string ParentNamedId { get; set; }
        [DataMember(Name = "Type")]
        public ResourceType Type { get; set; }
    }

    [DataContract]
    public class ServiceDescription
    {
        [DataMember(Name = "ProductId")]
        public string ProductId { get; set; }
        [DataMember(Name = "NamedId")]
        public string NamedId { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
    }

    [DataContract]
    public class TariffInfo
    {
        [DataMember(Name = "TariffId")]
        public string TariffId { get; set; }
        [DataMember(Name = "TariffName")]
        public string TariffName { get; set; }
        [DataMember(Name = "IsDiscountApplicable")]
        public bool IsDiscountApplicable { get; set; }
    }

    /// <summary>
    /// Tariffs are split into MainTariffs and OtherTariffs; either array may be null.
    /// </summary>
    [DataContract]
    public class TariffInfoResponse
    {
        [DataMember(Name = "MainTariffs")]
        public TariffInfo[] MainTariffs { get; set; }
        [DataMember(Name = "OtherTariffs")]
        public TariffInfo[] OtherTariffs { get; set; }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.ProductCatalog
{
    public class DiscountModel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Defaults to an empty array, so a missing ProductIds list reads as empty rather than
        /// null.
        /// </summary>
        public string[] ProductIds { get; set; } = Array.Empty<string>();
    }

    /// <summary>
    /// Adds BinaryTimestamp and UpdatedUtcTimestamp to every ExternalTariff field.
    /// </summary>
    public class ExternalTariffWIthTimestamps : ExternalTariff
    {
        public long BinaryTimestamp { get; set; }
        public DateTime UpdatedUtcTimestamp { get; set; }
    }

    /// <summary>
    /// Strings and arrays default to empty values; Duration is a NodaTime Period with no default,
    /// so it stays null unless set, and ClosingDate is null unless set.
    /// </summary>
    public class ExternalTariff
    {
        public Guid Id { get; set; }
        public string TariffId { get; set; } = string.Empty;
        public string TariffName { get; set; } = string.Empty;
        public string ProductId { get; set; } = string.Empty;
        public ExternalPrice[] Prices { get; set; } = Array.Empty<ExternalPrice>();
        public ExternalGood[] Goods { get; set; } = Array.Empty<ExternalGood>();
        public bool IsClosed { get; set; }
        public bool IsNonRepayable { get; set; }
        public bool DiscountAllowed { get; set; }
        public ExternalTariffType Type { get; set; }
        public Period Duration { get; set; }
        public DateTimeOffset CreateDate { get; set; }
        public DateTimeOffset? ClosingDate { get; set; }
    }

    public class ExternalPrice
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Amount and MinimalAmount are both nullable; nothing in this type requires either one.
        /// </summary>
        public decimal? Amount { get; set; }
        public decimal? MinimalAmount { get; set; }
        public ExternalPriceCondition[] Conditions { get; set; } = Array.Empty<ExternalPriceCondition>();
        public ExternalBasisCostType BasisCostType { get; set; }
    }

    public class ExternalPriceCondition
    {
        public string Type { get; set; } = string.Empty;
        public string[] AvailableValues { get; set; } = Array.Empty<string>();
    }

    public class ExternalGood
    {
        public Guid Id { get; set; }
        public string ProductId { get; set; } = string.Empty;
        public ExternalGoodType GoodType { get; set; }
        public Period? TariffPlanDuration { get; set; }
        public Period[] AvailableCertificateDurations { get; set; } = Array.Empty<Period>();
        /// <summary>
        /// Quantity is nullable; when present it may give an exact Quantity, Min and Max limits, or
        /// none of them.
        /// </summary>
        public GoodsQuantity? Quantity { get; set; }
        public ExternalService[] TariffPlanServices { get; set; } = Array.Empty<ExternalService>();
    }

    public class GoodsQuantity
    {
        public int? Quantity { get; set; }
        public QuantityLimit? Min { get; set; }
        public QuantityLimit? Max { get; set; }
    }

    /// <summary>
    /// IncludeLimit is a separate flag stored beside the integer Limit.
    /// </summary>
    public class QuantityLimit
    {
        public int Limit { get; set; }
        public bool IncludeLimit { get; set; }
    }

    public class ExternalService
    {
        public Guid Id { get; set; }
        public string NamedId { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public ExternalResource[] Resources { get; set; } = Array.Empty<ExternalResource>();
    }

    public class ExternalResource
    {
        public Guid Id { get; set; }
        public string NamedId { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public decimal Count { get; set; }
        public ExternalResourceType Type { get; set; }
    }

    public class RecipientSettingsForm
    {
        public string[] TariffIds { get; set; }
    }

    /// <summary>
    /// One entry per tariff id, giving its RecipientMustBePayer flag.
    /// </summary>
    public class RecipientSettingsResponseApiModel
    {
        public string TariffId { get; set; }
        public bool RecipientMustBePayer { get; set; }
    }
}

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders
{
    /// <summary>
    /// Tariffs here are the V0 OrderTariff from this namespace, which has no Settings.
    /// </summary>
    public class Order
    {
        public Guid OrderId { get; set; }
        public Guid PayerId { get; set; }
        public DateTime CreateDate { get; set; }
        public OrderTariff[] Tariffs { get; set; }
        public OrderPartner Partner { get; set; }
    }

    [CustomSchemaId("v0.OrderCreateForm")]
    public class OrderCreateForm
    {
        /// <summary>
        /// Payer must be non-null, with a custom error message; Partner is also required and UserId
        /// is optional.
        /// </summary>
        [Required(ErrorMessage = "Плательщик должен быть задан")]
        public AbonentForm Payer { get; set; }
        [Required]
        public PartnerForm Partner { get; set; }
        public Guid? UserId { get; set; }
    }

    public class OrderPartner
    {
        public string Code { get; set; }
    }

    /// <summary>
    /// Identical to the V1 OrderTariff except that it has no Settings property.
    /// </summary>
    public class OrderTariff
    {
        public Guid OrderPackageId { get; set; }
        public Guid? MasterOrderPackageId { get; set; }
        public Guid? ChangedPackageId { get; set; }
        public OrderType OrderType { get; set; }
        public string ProductId { get; set; }
        public DateTime LastEditDate { get; set; }
        public string TariffId { get; set; }
        public string TariffName { get; set; }
        public Guid? RecipientId { get; set; }
        public Guid? AccountId { get; set; }
        public OrderTariffPrice Price { get; set; }
    }
}
