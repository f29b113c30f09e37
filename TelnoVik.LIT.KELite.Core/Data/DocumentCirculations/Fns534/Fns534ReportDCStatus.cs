using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534
{
    /// <summary>
    /// Where a tax report stands, in the order it goes: its check at the operator, its sending, its receipt by the
    /// inspection and the inspection's processing. The program's windows call each stage by several names (the stages'
    /// own, those of the earlier reports, those of the search); each such name is the same value.
    /// </summary>
    public enum Fns534ReportDCStatus
    {
        [EnumDescription("Загружен")]
        New = 0,
        [EnumDescription("Загружен")]
        Uploaded = New,

        [EnumDescription("Проверяется")]
        InProcessing = 1,
        [EnumDescription("Проверяется")]
        Checking = InProcessing,
        [EnumDescription("Проверяется")]
        MarkedForErrorChecking = InProcessing,

        [EnumDescription("Проверен, есть предупреждения")]
        ReadyButInvalid = 2,
        [EnumDescription("Проверен, есть предупреждения")]
        ProviderWarning = ReadyButInvalid,
        [EnumDescription("Проверен, есть предупреждения")]
        HasWarnings = ReadyButInvalid,

        [EnumDescription("Проверен, есть ошибки")]
        InvalidFormat = 3,
        [EnumDescription("Проверен, есть ошибки")]
        ProviderError = InvalidFormat,
        [EnumDescription("Проверен, есть ошибки")]
        HasError = InvalidFormat,

        [EnumDescription("Проверен, ошибок нет")]
        ReadyToSend = 4,
        [EnumDescription("Проверен, ошибок нет")]
        ProviderOk = ReadyToSend,
        [EnumDescription("Проверен, ошибок нет")]
        NoErrorButCannotSend = ReadyToSend,

        /// <summary>Sent; the operator confirms the date of sending.</summary>
        [EnumDescription("Отправлен")]
        Sending = 5,
        [EnumDescription("Отправлен")]
        Sent = Sending,
        [EnumDescription("Отправлен")]
        Sended = Sending,

        /// <summary>The inspection's reception could not take it: sending ended there.</summary>
        [EnumDescription("Ошибка при получении")]
        SendingFailed = 6,
        [EnumDescription("Ошибка при получении")]
        InspectionErrorReceived = SendingFailed,
        [EnumDescription("Ошибка при получении")]
        Final = SendingFailed,

        /// <summary>Delivered to the inspection, which has yet to process it.</summary>
        [EnumDescription("Получен инспекцией")]
        Sent_WorkingOut = 7,
        [EnumDescription("Получен инспекцией")]
        InspectionMessageReceived = Sent_WorkingOut,
        [EnumDescription("Получен инспекцией")]
        Delivered = Sent_WorkingOut,

        /// <summary>Accepted for processing (receipt); the processing results are awaited.</summary>
        [EnumDescription("Принят к обработке")]
        Sent_WaitingProcessingResults = 8,
        [EnumDescription("Принят к обработке")]
        InspectionCheckingReceived = Sent_WaitingProcessingResults,
        [EnumDescription("Принят к обработке")]
        Quarantined = Sent_WaitingProcessingResults,

        [EnumDescription("Не принят")]
        Rejected = 9,
        [EnumDescription("Не принят")]
        InspectionRejectReceived = Rejected,
        [EnumDescription("Не принят")]
        NotAccepted = Rejected,

        [EnumDescription("Принят")]
        Accepted_WaitingProtocols = 10,
        [EnumDescription("Принят")]
        InspectionOkReceived = Accepted_WaitingProtocols,
        [EnumDescription("Принят")]
        Confirmed = Accepted_WaitingProtocols,

        /// <summary>Whether it is accepted is in the inspection's protocol (2-NDFL).</summary>
        [EnumDescription("Получен протокол")]
        Accepted_CanGetProtocols = 11,
        [EnumDescription("Получен протокол")]
        InspectionProtocolReceived = Accepted_CanGetProtocols,
        [EnumDescription("Получен протокол")]
        AcceptedAsInformalized = Accepted_CanGetProtocols,

        /// <summary>Processed: entered, the inspection asks for clarifications.</summary>
        [EnumDescription("Принят, требуются уточнения")]
        Done = 12,
        [EnumDescription("Принят, требуются уточнения")]
        InspectionWarningReceived = Done,
        [EnumDescription("Принят, требуются уточнения")]
        IncompleteDeclaring = Done
    }
}
