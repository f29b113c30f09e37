/*
 * Address data types: Address holds one AddressItem per level of the address hierarchy, from
 * region down to room, plus plain-string house number, room number, postal index and OKATO/OKTMO
 * codes. Its HouseRange property is a HouseInfo, which extends AddressItem with numbering range
 * and building details. Candidate pairs an Address with Segment entries and a likelihood, and
 * ResolveResult and VerificationResult return these types. Every member carries JsonName; in
 * Address the key comes from nameof, so renaming a property also renames its JSON key.
 */
namespace Portal.Addresses
{
    using System;

    using Core.Json;

    using Portal.DataModel.Addresses.Entities;

    /// <summary>Адрес.</summary>
    public class Address
    {
        /// <summary> Регион.</summary>
        [JsonName(nameof(Region))]
        public AddressItem Region { get; set; }

        /// <summary> Автономный округ.</summary>
        [JsonName(nameof(AutonomousCounty))]
        public AddressItem AutonomousCounty { get; set; }

        /// <summary> Район.</summary>
        [JsonName(nameof(District))]
        public AddressItem District { get; set; }

        /// <summary> Городской округ.</summary>
        [JsonName(nameof(UrbanSettlement))]
        public AddressItem UrbanSettlement { get; set; }

        /// <summary> Город.</summary>
        [JsonName(nameof(City))]
        public AddressItem City { get; set; }

        /// <summary> Внутригородской район.</summary>
        [JsonName(nameof(IntracityArea))]
        public AddressItem IntracityArea { get; set; }

        /// <summary> Населенный пункт.</summary>
        [JsonName(nameof(Settlement))]
        public AddressItem Settlement { get; set; }

        /// <summary> Планировочная структура.</summary>
        [JsonName(nameof(PlanningStructure))]
        public AddressItem PlanningStructure { get; set; }

        /// <summary> Улица.</summary>
        [JsonName(nameof(Street))]
        public AddressItem Street { get; set; }

        /// <summary> Земельный участок.</summary>
        [JsonName(nameof(Stead))]
        public AddressItem Stead { get; set; }

        /// <summary> Ближайший ориентир.</summary>
        [JsonName(nameof(ExtraArea))]
        public AddressItem ExtraArea { get; set; }

        /// <summary>Доп объект улицы</summary>
        [JsonName(nameof(ExtraAreaStreet))]
        public AddressItem ExtraAreaStreet { get; set; }

        /// <summary>Информация о доме.</summary>
        [JsonName(nameof(HouseRange))]
        public HouseInfo HouseRange { get; set; }

        /// <summary>Номер.</summary>
        [JsonName(nameof(House))]
        public string House { get; set; }

        /// <summary>Информация о помещении.</summary>
        [JsonName(nameof(RoomInfo))]
        public AddressItem RoomInfo { get; set; }

        /// <summary>Номер квартиры.</summary>
        [JsonName(nameof(Room))]
        public string Room { get; set; }

        /// <summary> Индекс.</summary>
        [JsonName(nameof(Index))]
        public string Index { get; set; }

        /// <summary> Код ОКАТО.</summary>
        [JsonName(nameof(Okato))]
        public string Okato { get; set; }

        /// <summary> Код ОКТМО.</summary>
        [JsonName(nameof(Oktmo))]
        public string Oktmo { get; set; }
    }

    /// <summary>
    /// One node of the address hierarchy: validity dates, codes, name and abbreviation, links
    /// through Id, ParentFiasId, NextId and PreviousId, plus its own Okato, Oktmo and Index.
    /// </summary>
    public class AddressItem
    {
        /// <summary>
        /// StartDate and EndDate are public fields rather than properties, and both are nullable,
        /// so an item may carry no bounds at all.
        /// </summary>
        [JsonName("StartDate")]
        public DateTime? StartDate;

        [JsonName("EndDate")]
        public DateTime? EndDate;

        [JsonName("Code")]
        public string Code { get; set; }

        [JsonName("Name")]
        public string Name { get; set; }

        [JsonName("Abbreviation")]
        public string Abbreviation { get; set; }

        [JsonName("AbbreviationExpansion")]
        public string AbbreviationExpansion { get; set; }

        [JsonName("FiasGuid")]
        public Guid? FiasGuid { get; set; }

        /// <summary>
        /// State and Level are non-nullable enums, so an item built without them holds each enum's
        /// default value.
        /// </summary>
        [JsonName("State")]
        public RelevanceState State { get; set; }

        [JsonName("Id")]
        public Guid? Id { get; set; }

        [JsonName("ParentFiasId")]
        public Guid? ParentFiasId { get; set; }

        [JsonName("Level")]
        public AddressObjectLevel Level { get; set; }

        [JsonName("NextId")]
        public Guid? NextId { get; set; }

        [JsonName("PreviousId")]
        public Guid? PreviousId { get; set; }

        [JsonName("Okato")]
        public string Okato { get; set; }

        [JsonName("Oktmo")]
        public string Oktmo { get; set; }

        [JsonName("Index")]
        public string Index { get; set; }
    }

    /// <summary>
    /// One entry of ResolveResult.Candidates: a parsed Address, the Segment entries describing it,
    /// and a Likelihood score.
    /// </summary>
    public class Candidate
    {
        [JsonName("Address")]
        public Address Address { get; set; }

        [JsonName("Description")]
        public Segment[] Description { get; set; }

        [JsonName("Likelihood")]
        public double Likelihood { get; set; }
    }

    /// <summary>
    /// Country names and code; the JSON keys are literal strings that happen to match the property
    /// names.
    /// </summary>
    public class Country
    {
        [JsonName("ShortName")]
        public string ShortName { get; set; }

        [JsonName("FullName")]
        public string FullName { get; set; }

        [JsonName("Code")]
        public string Code { get; set; }
    }

    /// <summary>
    /// Position and Length are plain ints with no range checks here; Level ties the segment to an
    /// AddressObjectLevel.
    /// </summary>
    public class Segment
    {
        [JsonName("Position")]
        public int Position { get; set; }

        [JsonName("Length")]
        public int Length { get; set; }

        [JsonName("Level")]
        public AddressObjectLevel Level { get; set; }
    }
}
