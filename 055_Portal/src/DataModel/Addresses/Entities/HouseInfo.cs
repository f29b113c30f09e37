namespace Portal.DataModel.Addresses.Entities
{
    /// <summary>Информация о доме.</summary>
    public class HouseInfo : global::Portal.Addresses.AddressItem
    {
        /// <summary>Диапазон чётной/нечётной/одинарной нумерации.</summary>
        public HouseRange Range { get; set; }

        /// <summary>Номер строения (по ТЗ ФН СХ-ЮЛА). Целочисленное</summary>
        public string StructureNumber { get; set; }

        /// <summary>Номер корпуса (по ТЗ ФН СХ-ЮЛА). Целочисленное.</summary>
        public string BuildingNumber { get; set; }

        /// <summary>
        /// As a subclass of AddressItem, a house also carries the code, name, dates and ids next to
        /// these statuses.
        /// </summary>
        public StructureStatus StructureStatus { get; set; }

        public EstateStatus EstateStatus { get; set; }
    }
}
