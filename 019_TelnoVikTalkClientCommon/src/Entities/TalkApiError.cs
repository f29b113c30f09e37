/*
 * Error payload that TalkApiResponse carries and the TalkApi exceptions log through its ErrorCode
 * and ErrorMessage, plus shared static instances for failures detected on the client side rather
 * than reported by the server.
 */
using TelnoVik.Talk.Common;

namespace TelnoVik.Talk.Client.Common.Entities;

public class TalkApiError : ITalkApiError
{
    public string? ErrorId { get; set; }
    public string? ErrorType { get; set; }
    public string? ErrorSubType { get; set; }
    public string? ErrorCode { get; set; }
    public string? ErrorMessage { get; set; }
    public Dictionary<string, object?>? ErrorDetails { get; set; }
    
    /// <summary>
    /// Each static instance is one shared object whose properties still have public setters, so
    /// changing one of them changes it everywhere it is used. EnsureResponse reports NoData when a
    /// response has neither a body object nor a stream.
    /// </summary>
    public static readonly TalkApiError UnknownError = new TalkApiError
    {
        ErrorCode = "UnknownError",
        ErrorMessage = "Неизвестная ошибка",
    };

    public static readonly TalkApiError NoData = new TalkApiError
    {
        ErrorCode = "NoData",
        ErrorMessage = "Нет данных в ответе",
    };

    public static readonly TalkApiError DeserializeJson = new TalkApiError
    {
        ErrorCode = "DeserializeJsonError",
        ErrorMessage = "Не удалось десерилизовать ответ",
    };

    public static readonly TalkApiError ThrottlingError = new TalkApiError
    {
        ErrorCode = "ClientThrottlingError",
        ErrorMessage = "Запрос не был отправлен. Клиент перегружен",
    };

    public static readonly TalkApiError UnknownHost = new TalkApiError
    {
        ErrorCode = "UnknownHost",
        ErrorMessage = "Неизвестный хост",
    };
}
