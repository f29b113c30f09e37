/*
 * Holds the string keys of organization requisites stored under the "scope/gov" path, built by
 * joining compile-time constants. Address keys are assembled from a branch prefix and one of three
 * postfixes, so each address part yields three keys; the other keys hang directly off the scope.
 * Every key here, unlike the prefixes and postfixes, carries the Organization attribute.
 */
namespace Portal.Requisites
{
    public static partial class ScopeRequisites
    {
        public static class Trusted
        {
            /// <summary>
            /// Private, so callers reach the nested keys only through the public constants; with
            /// CommonPrefix "scope/" it evaluates to "scope/gov". Because all of these are const,
            /// consumers compile the values in, and a change here reaches them only after they are
            /// rebuilt.
            /// </summary>
            private const string Scope = CommonPrefix + "gov";

            /// <summary>
            /// Prefixes end without a slash and postfixes begin with one, so joining them yields
            /// exactly one separator; they carry no attribute and are building blocks for the keys
            /// further down.
            /// </summary>
            public const string RegionNamePrefix = Scope + "/legaladdress/parsedaddressrf/regionname";

            public const string DistrictPrefix = Scope + "/legaladdress/parsedaddressrf/district";

            public const string CityPrefix = Scope + "/legaladdress/parsedaddressrf/city";

            public const string SettlementPrefix = Scope + "/legaladdress/parsedaddressrf/settlement";

            public const string StreetPrefix = Scope + "/legaladdress/parsedaddressrf/street";

            public const string HousePrefix = Scope + "/legaladdress/parsedaddressrf/house";

            public const string BulkPrefix = Scope + "/legaladdress/parsedaddressrf/bulk";

            public const string FlatPrefix = Scope + "/legaladdress/parsedaddressrf/flat";

            /// <summary>
            /// These four prefixes use the parsedaddressrffias branch, while the eight above use
            /// parsedaddressrf; the same three postfixes apply to both.
            /// </summary>
            public const string MunicipalDistrictPrefix = Scope + "/legaladdress/parsedaddressrffias/municipaldistrict";

            public const string UrbanSettlementPrefix = Scope + "/legaladdress/parsedaddressrffias/urbansettlement";

            public const string PlanningStructurePrefix = Scope + "/legaladdress/parsedaddressrffias/planningstructure";

            public const string RoomPrefix = Scope + "/legaladdress/parsedaddressrffias/room";

            /// <summary>
            /// Example: RegionNamePrefix plus this gives
            /// "scope/gov/legaladdress/parsedaddressrf/regionname/toposhortname".
            /// </summary>
            public const string ToponymShortNamePostfix = "/toposhortname";

            public const string ToponymFullNamePostfix = "/topofullname";

            public const string ToponymValuePostfix = "/topovalue";

            /// <summary>
            /// Several of these values equal constants on the outer class: this one and GovInn are
            /// both "scope/gov/inn", KppKey matches GovKpp and DissolvedKey matches GovDissolved,
            /// so either name reaches the same requisite string.
            /// </summary>
            [Organization]
            public const string InnKey = Scope + "/inn";

            [Organization]
            public const string KppKey = Scope + "/kpp";

            [Organization]
            public const string OkpoKey = Scope + "/okpo";

            [Organization]
            public const string OkatoKey = Scope + "/okato";

            [Organization]
            public const string OkfsKey = Scope + "/okfs";

            [Organization]
            public const string OktmoKey = Scope + "/oktmo";

            [Organization]
            public const string OkoguKey = Scope + "/okogu";

            [Organization]
            public const string OkopfKey = Scope + "/okopf";

            [Organization]
            public const string OpfKey = Scope + "/opf";

            [Organization]
            public const string PfrRegNumberKey = Scope + "/pfrregnumber";

            [Organization]
            public const string FssRegNumberKey = Scope + "/fssregnumber";

            [Organization]
            public const string FomsRegNumberKey = Scope + "/fomsregnumber";

            /// <summary>
            /// The three principalactivity keys share the "scope/gov/principalactivity" branch and
            /// split code, text and date into separate requisites; the same split into separate
            /// leaves recurs for nalogregbody, statedcapital and legalname.
            /// </summary>
            [Organization]
            public const string PrincipalActivityCodeKey = Scope + "/principalactivity/code";

            [Organization]
            public const string PrincipalActivityTextKey = Scope + "/principalactivity/text";

            [Organization]
            public const string PrincipalActivityDateKey = Scope + "/principalactivity/date";

            [Organization]
            public const string ComplementaryActivitiesKey = Scope + "/complementaryactivities";

            /// <summary>
            /// The path segment is nalogcode while the constant name says AuthorityCode; what gets
            /// stored and matched is the string, not the identifier.
            /// </summary>
            [Organization]
            public const string NalogRegBodyAuthorityCodeKey = Scope + "/nalogregbody/nalogcode";

            [Organization]
            public const string NalogRegBodyRegDateKey = Scope + "/nalogregbody/nalogregdate";

            /// <summary>
            /// nalogregdate and date are separate leaves under nalogregbody, so each is its own
            /// requisite with its own value.
            /// </summary>
            [Organization]
            public const string NalogRegBodyDateKey = Scope + "/nalogregbody/date";

            [Organization]
            public const string OkvedVersionKey = Scope + "/okvedversion";

            /// <summary>
            /// Sum and date for stated capital are separate requisites under
            /// "scope/gov/statedcapital".
            /// </summary>
            [Organization]
            public const string StatedCapitalSumKey = Scope + "/statedcapital/sum";

            [Organization]
            public const string StatedCapitalDateKey = Scope + "/statedcapital/date";

            /// <summary>
            /// The three founders keys are siblings named foundersul, foundersfl and
            /// foundersforeign, not children of a shared founders branch.
            /// </summary>
            [Organization]
            public const string UlFoundersKey = Scope + "/foundersul";

            [Organization]
            public const string FlFoundersKey = Scope + "/foundersfl";

            [Organization]
            public const string ForeignCompanyFoundersKey = Scope + "/foundersforeign";

            /// <summary>
            /// legalname splits into short, full and date leaves under one branch.
            /// </summary>
            [Organization]
            public const string LegalNameShortKey = Scope + "/legalname/short";

            [Organization]
            public const string LegalNameFullKey = Scope + "/legalname/full";

            [Organization]
            public const string LegalNameDateKey = Scope + "/legalname/date";

            /// <summary>
            /// fio, heads, branches and managementcompanies hang directly off "scope/gov"; no
            /// constant here builds further segments on them.
            /// </summary>
            [Organization]
            public const string FioKey = Scope + "/fio";

            [Organization]
            public const string HeadsKey = Scope + "/heads";

            [Organization]
            public const string BranchesKey = Scope + "/branches";

            [Organization]
            public const string ManagementCompaniesKey = Scope + "/managementcompanies";

            /// <summary>
            /// Zip code and region code sit directly under parsedaddressrf as plain leaves; unlike
            /// the named address parts, they take no postfix.
            /// </summary>
            [Organization]
            public const string ZipCodeKey = Scope + "/legaladdress/parsedaddressrf/zipcode";

            [Organization]
            public const string RegionCodeKey = Scope + "/legaladdress/parsedaddressrf/regioncode";

            /// <summary>
            /// Example: "scope/gov/legaladdress/parsedaddressrf/regionname/topofullname". Each
            /// address part below repeats this pattern in full-name, short-name, value order,
            /// giving three keys per prefix and 36 for the twelve prefixes.
            /// </summary>
            [Organization]
            public const string RegionNameToponymFullNameKey = RegionNamePrefix + ToponymFullNamePostfix;

            [Organization]
            public const string RegionNameToponymShortNameKey = RegionNamePrefix + ToponymShortNamePostfix;

            [Organization]
            public const string RegionNameToponymValueKey = RegionNamePrefix + ToponymValuePostfix;

            [Organization]
            public const string DistrictToponymFullNameKey = DistrictPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string DistrictToponymShortNameKey = DistrictPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string DistrictToponymValueKey = DistrictPrefix + ToponymValuePostfix;

            [Organization]
            public const string CityToponymFullNameKey = CityPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string CityToponymShortNameKey = CityPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string CityToponymValueKey = CityPrefix + ToponymValuePostfix;

            [Organization]
            public const string SettlementToponymFullNameKey = SettlementPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string SettlementToponymShortNameKey = SettlementPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string SettlementToponymValueKey = SettlementPrefix + ToponymValuePostfix;

            [Organization]
            public const string StreetToponymFullNameKey = StreetPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string StreetToponymShortNameKey = StreetPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string StreetToponymValueKey = StreetPrefix + ToponymValuePostfix;

            [Organization]
            public const string HouseToponymFullNameKey = HousePrefix + ToponymFullNamePostfix;

            [Organization]
            public const string HouseToponymShortNameKey = HousePrefix + ToponymShortNamePostfix;

            [Organization]
            public const string HouseToponymValueKey = HousePrefix + ToponymValuePostfix;

            [Organization]
            public const string BulkToponymFullNameKey = BulkPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string BulkToponymShortNameKey = BulkPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string BulkToponymValueKey = BulkPrefix + ToponymValuePostfix;

            [Organization]
            public const string FlatToponymFullNameKey = FlatPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string FlatToponymShortNameKey = FlatPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string FlatToponymValueKey = FlatPrefix + ToponymValuePostfix;

            /// <summary>
            /// Example: MunicipalDistrictToponymValueKey is
            /// "scope/gov/legaladdress/parsedaddressrffias/municipaldistrict/topovalue", in a
            /// different branch from the parsedaddressrf keys above.
            /// </summary>
            [Organization]
            public const string MunicipalDistrictToponymFullNameKey = MunicipalDistrictPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string MunicipalDistrictToponymShortNameKey = MunicipalDistrictPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string MunicipalDistrictToponymValueKey = MunicipalDistrictPrefix + ToponymValuePostfix;

            [Organization]
            public const string UrbanSettlementToponymFullNameKey = UrbanSettlementPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string UrbanSettlementToponymShortNameKey = UrbanSettlementPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string UrbanSettlementToponymValueKey = UrbanSettlementPrefix + ToponymValuePostfix;

            [Organization]
            public const string PlanningStructureToponymFullNameKey = PlanningStructurePrefix + ToponymFullNamePostfix;

            [Organization]
            public const string PlanningStructureToponymShortNameKey = PlanningStructurePrefix + ToponymShortNamePostfix;

            [Organization]
            public const string PlanningStructureToponymValueKey = PlanningStructurePrefix + ToponymValuePostfix;

            [Organization]
            public const string RoomToponymFullNameKey = RoomPrefix + ToponymFullNamePostfix;

            [Organization]
            public const string RoomToponymShortNameKey = RoomPrefix + ToponymShortNamePostfix;

            [Organization]
            public const string RoomToponymValueKey = RoomPrefix + ToponymValuePostfix;

            /// <summary>
            /// This date belongs to the whole legaladdress branch, a sibling of both parsed
            /// branches rather than a child of either.
            /// </summary>
            [Organization]
            public const string LegalAddressDateKey = Scope + "/legaladdress/date";

            [Organization]
            public const string RegistrationDateKey = Scope + "/registrationdate";

            [Organization]
            public const string DissolutionDateKey = Scope + "/dissolutiondate";

            /// <summary>
            /// The status branch holds a text value (statusstring), four further entries and a
            /// date, each as its own requisite under "scope/gov/status".
            /// </summary>
            [Organization]
            public const string StatusStringKey = Scope + "/status/statusstring";

            [Organization]
            public const string DissolvedKey = Scope + "/status/dissolved";

            [Organization]
            public const string ReorganizingKey = Scope + "/status/reorganizing";

            [Organization]
            public const string BankruptingKey = Scope + "/status/bankrupting";

            [Organization]
            public const string DissolvingKey = Scope + "/status/dissolving";

            [Organization]
            public const string StatusDateKey = Scope + "/status/date";

            /// <summary>
            /// Analytics keys are "scope/gov/analytics/" plus the lower-cased constant name without
            /// "Key", for example M4001Key is "scope/gov/analytics/m4001"; the names are used as
            /// they stand.
            /// </summary>
            [Organization]
            public const string M4001Key = Scope + "/analytics/m4001";

            [Organization]
            public const string M5003Key = Scope + "/analytics/m5003";

            [Organization]
            public const string M5004Key = Scope + "/analytics/m5004";

            [Organization]
            public const string M5005Key = Scope + "/analytics/m5005";

            [Organization]
            public const string M5006Key = Scope + "/analytics/m5006";

            [Organization]
            public const string M5007Key = Scope + "/analytics/m5007";

            [Organization]
            public const string M5008Key = Scope + "/analytics/m5008";

            [Organization]
            public const string M5009Key = Scope + "/analytics/m5009";

            [Organization]
            public const string M5010Key = Scope + "/analytics/m5010";

            [Organization]
            public const string Q7022Key = Scope + "/analytics/q7022";

            [Organization]
            public const string M7027Key = Scope + "/analytics/m7027";

            [Organization]
            public const string M7028Key = Scope + "/analytics/m7028";

            [Organization]
            public const string M7029Key = Scope + "/analytics/m7029";

            [Organization]
            public const string M7030Key = Scope + "/analytics/m7030";

            /// <summary>
            /// D7023Key and M7023Key differ only in their first letter and are separate requisites,
            /// so the two are easy to swap by mistake.
            /// </summary>
            [Organization]
            public const string D7023Key = Scope + "/analytics/d7023";

            [Organization]
            public const string M7023Key = Scope + "/analytics/m7023";

            [Organization]
            public const string M7024Key = Scope + "/analytics/m7024";

            [Organization]
            public const string M7025Key = Scope + "/analytics/m7025";

            /// <summary>
            /// Licenses and successors are single keys; no constant here extends them with child
            /// segments.
            /// </summary>
            [Organization]
            public const string LicensesKey = Scope + "/licenses";

            [Organization]
            public const string SuccessorsKey = Scope + "/successors";

            /// <summary>
            /// BudgetKey sits at "scope/gov/is-budget", outside the "scope/gov/budget/" branch that
            /// every key after it uses.
            /// </summary>
            [Organization]
            public const string BudgetKey = Scope + "/is-budget";

            [Organization]
            public const string BudgetOrganizationTypeCodeKey = Scope + "/budget/org-type-code";

            [Organization]
            public const string BudgetOrganizationTypeNameKey = Scope + "/budget/org-type-name";

            [Organization]
            public const string EstablismentKindCodeKey = Scope + "/budget/establishment-kind-code";

            [Organization]
            public const string EstablismentKindNameKey = Scope + "/budget/establishment-kind-name";

            /// <summary>
            /// Code and name come in pairs for org type, establishment kind, budget level and
            /// budget; the status key at the end has only a code.
            /// </summary>
            [Organization]
            public const string BudgetLvlCodeKey = Scope + "/budget/budget-lvl-code";

            [Organization]
            public const string BudgetLvlNameKey = Scope + "/budget/budget-lvl-name";

            [Organization]
            public const string BudgetCodeKey = Scope + "/budget/budget-code";

            [Organization]
            public const string BudgetNameKey = Scope + "/budget/budget-name";

            /// <summary>
            /// The last key in the class; like every key above it, it carries the Organization
            /// attribute.
            /// </summary>
            [Organization]
            public const string BudgetOrganizationStatusCodeKey = Scope + "/budget/status-code";
        }
    }
}
