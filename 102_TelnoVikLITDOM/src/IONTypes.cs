namespace TelnoVik.LIT.DOM
{
    /// <summary>
    /// Kind of an ION reply, told by the first five characters of its file name.
    /// </summary>
    public enum ReplyType
    {
        Undefined,
        СправкаОСостоянииРасчетов,
        Выписка,
        Перечень,
        АктСверки,
        СправкаОбИсполненииОбязанностей,
        Протокол,
        СообщениеОбОтказе
    }

    /// <summary>
    /// Kind of an ION request: the code of its ВидУсл node (1..5).
    /// </summary>
    public enum RequestType
    {
        Undefined = 0,
        СправкаОСостоянииРасчетов = 1,
        Выписка = 2,
        Перечень = 3,
        АктСверки = 4,
        СправкаОбИсполненииОбязанностей = 5
    }

    /// <summary>
    /// Format of an ION reply: XML when the content reads as XML, text otherwise.
    /// </summary>
    public enum Format
    {
        Xml,
        Txt
    }
}
