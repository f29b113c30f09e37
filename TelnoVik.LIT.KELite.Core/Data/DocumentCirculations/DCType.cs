using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations
{
    /// <summary>
    /// The kinds of docflow (DC) the program keeps, each shown on a page of its own, and the other pages of the main
    /// window. The screens name a kind in several ways; each such name is the same value.
    /// </summary>
    public enum DCType
    {
        [EnumDescription("Отчеты ФНС")]
        Fns = 0,
        [EnumDescription("Отчеты ФНС")]
        FNS = Fns,
        [EnumDescription("Отчеты ФНС")]
        FnsReport = Fns,
        [EnumDescription("Отчеты ФНС")]
        Report = Fns,
        [EnumDescription("Отчеты ФНС")]
        Outgoing = Fns,
        [EnumDescription("Отчеты ФНС")]
        Privilege = Fns,

        [EnumDescription("Запросы ИОН")]
        FnsIon = 1,
        [EnumDescription("Запросы ИОН")]
        ION = FnsIon,
        [EnumDescription("Запросы ИОН")]
        Ion = FnsIon,
        [EnumDescription("Запросы ИОН")]
        FnsION = FnsIon,
        [EnumDescription("Запросы ИОН")]
        FNS_ION = FnsIon,
        [EnumDescription("Запросы ИОН")]
        Mik = FnsIon,

        [EnumDescription("Отчеты ПФР")]
        Pfr = 2,
        [EnumDescription("Отчеты ПФР")]
        PFR = Pfr,
        [EnumDescription("Отчеты ПФР")]
        PFRReport = Pfr,
        [EnumDescription("Отчеты ПФР")]
        PfrReport = Pfr,
        [EnumDescription("Отчеты ПФР")]
        FormPfr = Pfr,
        [EnumDescription("Отчеты ПФР")]
        ReportPfr = Pfr,

        [EnumDescription("Отчеты ФСС")]
        Fss = 3,
        [EnumDescription("Отчеты ФСС")]
        FSS = Fss,

        [EnumDescription("Отчеты Росстата")]
        Stat = 4,
        [EnumDescription("Отчеты Росстата")]
        StatReport = Stat,
        [EnumDescription("Отчеты Росстата")]
        ROSSTAT = Stat,

        [EnumDescription("Письма")]
        Letter = 5,
        [EnumDescription("Письма")]
        TaxcomLetter = Letter,

        [EnumDescription("Представления документов в ФНС")]
        Fns534Submission = 6,
        [EnumDescription("Представления документов в ФНС")]
        FNS534SUBMISSION = Fns534Submission,
        [EnumDescription("Представления документов в ФНС")]
        FNS534_3 = Fns534Submission,
        [EnumDescription("Представления документов в ФНС")]
        FnsRepresentation = Fns534Submission,

        [EnumDescription("Отчеты СФР")]
        Sfr = 7,
        [EnumDescription("Отчеты СФР")]
        SFR = Sfr,
        [EnumDescription("Отчеты СФР")]
        SfrReport = Sfr,
        [EnumDescription("Отчеты СФР")]
        ReportSFR = Sfr,

        /// <summary>No docflow kind (an empty selection).</summary>
        [EnumDescription("Неизвестный тип")]
        Unknown = 100,
        /// <summary>The archive page.</summary>
        [EnumDescription("Архив")]
        Archive = 101,
        /// <summary>The sent page.</summary>
        [EnumDescription("Отправленные")]
        Sent = 102,
        /// <summary>The undelivered page.</summary>
        [EnumDescription("Недоставленные")]
        Undelivered = 103,
        /// <summary>The drafts page.</summary>
        [EnumDescription("Черновики")]
        Draft = 104,
        /// <summary>The docflow packages page.</summary>
        [EnumDescription("Документооборот")]
        Docflow = 105,
        /// <summary>The external services' docflow page.</summary>
        [EnumDescription("Документооборот внешних сервисов")]
        ExternalServiceDocflow = 106,
        /// <summary>The warrants page.</summary>
        [EnumDescription("Доверенности")]
        Warrant = 107,
        /// <summary>The control ratios page.</summary>
        [EnumDescription("Контрольные соотношения")]
        ControlRatio = 108,
        /// <summary>The machine-readable warrants page.</summary>
        [EnumDescription("Машиночитаемые доверенности")]
        MCHD = 109,
        /// <summary>The exchange message properties page.</summary>
        [EnumDescription("Свойства сообщений обмена")]
        ExchangeMessageProperties = 110,
        /// <summary>The exchange protocols page.</summary>
        [EnumDescription("Протоколы обмена")]
        ExchangeProtocol = 111,
        /// <summary>2-NDFL reports.</summary>
        [EnumDescription("2-НДФЛ")]
        NDFL2 = 112,
        /// <summary>6-NDFL reports.</summary>
        [EnumDescription("6-НДФЛ")]
        NDFL6 = 113
    }
}
