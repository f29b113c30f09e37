/*
 * Holds string constants shared by abonent code: lowercase codes for abonent types and countries,
 * and Russian error messages for abonent creation. Because these are const, their values are
 * compiled into the assemblies that use them, so changing one means rebuilding those callers.
 */
namespace TelnoVik.Billy.Abonents.Common;

public static class Globals
{
    public static class AbonentType
    {
        public const string Person = "person";
        public const string Individual = "individual";
        public const string Legal = "legal";
    }

    public static class Country
    {
        public const string Ru = "ru";
        public const string Kz = "kz";
        public const string By = "by";
        public const string Uz = "uz";
    }
    
    /// <summary>
    /// Messages that end in a colon read as prefixes meant to be followed by a value, such as an ID
    /// or the faulty requisites.
    /// </summary>
    public static class AbonentCreationError
    {
        public const string DeletedAbonentAlreadyExists = "Существует удаленный абонент";
        public const string AbonentAlreadyExists = "Существует абонент с ID:";
        public const string EditingIsNotAllowed = "Редактирование абонента не поддерживается";
        public const string WrongRequisites = "Некорректные реквизиты:";
        public const string OrganizationIsLiquidated = "Организация ликвидирована";
        public const string DuplicatingOrganizationsExists = "Существует дубль абонента с теми же реквизитами:";
        public const string DuplicatingHeadOrLargestOrganizationExists = "Существует дубль абонента по КПП головы или крупнейшей организации:";
        public const string UserIdNotFound = "Не найден портальный пользователь UserId:";
    }
}
