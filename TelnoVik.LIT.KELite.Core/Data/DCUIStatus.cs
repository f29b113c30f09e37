using System;
using System.Linq;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>
    /// A docflow's status as the lists show it: a code and the text the user reads. Equal when the codes are; the lists
    /// sort statuses by their text.
    /// </summary>
    public sealed class DCUIStatus : IEquatable<DCUIStatus>, IComparable<DCUIStatus>, IComparable
    {
        public DCUIStatus(string code, string userText)
        {
            Code = code ?? throw new ArgumentNullException(nameof(code));
            UserText = userText ?? throw new ArgumentNullException(nameof(userText));
        }

        public string Code { get; }
        public string UserText { get; }

        public bool Equals(DCUIStatus other) => other != null && other.Code == Code;
        public override bool Equals(object obj) => Equals(obj as DCUIStatus);
        public override int GetHashCode() => Code.GetHashCode();
        public static bool operator ==(DCUIStatus a, DCUIStatus b) => a?.Equals(b) ?? ReferenceEquals(b, null);
        public static bool operator !=(DCUIStatus a, DCUIStatus b) => !(a == b);
        public override string ToString() => UserText;

        public int CompareTo(DCUIStatus other) => other == null ? 1 : string.Compare(UserText, other.UserText, StringComparison.CurrentCulture);
        public int CompareTo(object obj) => CompareTo(obj as DCUIStatus);
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses
{
    /// <summary>The statuses that reports of every kind go through, and the groups of them that the status filters offer.</summary>
    public static class CommonDCUIStatuses
    {
        public static readonly DCUIStatus New = new DCUIStatus("New", "Новый");
        public static readonly DCUIStatus CheckProcessing = new DCUIStatus("CheckProcessing", "Проверяется");
        public static readonly DCUIStatus CheckedErrors = new DCUIStatus("CheckedErrors", "Проверен, есть ошибки");
        public static readonly DCUIStatus CheckedWarnings = new DCUIStatus("CheckedWarnings", "Проверен, есть предупреждения");
        public static readonly DCUIStatus CheckedOK = new DCUIStatus("CheckedOK", "Проверен, ошибок нет");
        public static readonly DCUIStatus Sent = new DCUIStatus("Sent", "Отправлен");
        public static readonly DCUIStatus Delivered = new DCUIStatus("Delivered", "Доставлен");
        public static readonly DCUIStatus Processed = new DCUIStatus("Processed", "Принят");
        public static readonly DCUIStatus ProcessedWarning = new DCUIStatus("ProcessedWarning", "Принят с предупреждениями");
        public static readonly DCUIStatus NotProcessed = new DCUIStatus("NotProcessed", "Не принят");
        public static readonly DCUIStatus NonFormalProtocol = new DCUIStatus("NonFormalProtocol", "Получен неформализованный протокол");

        /// <summary>Not yet handed to the service: new, being checked, checked.</summary>
        public static readonly DCUIStatus[] NotSentService = {New, CheckProcessing, CheckedErrors, CheckedWarnings, CheckedOK};
        /// <summary>Handed to the service, no protocol yet.</summary>
        public static readonly DCUIStatus[] SentService = {Sent, Delivered};
        /// <summary>A protocol has come back.</summary>
        public static readonly DCUIStatus[] ProtocolAll = {Processed, ProcessedWarning, NotProcessed, NonFormalProtocol};
        public static readonly DCUIStatus[] All = NotSentService.Concat(SentService).Concat(ProtocolAll).ToArray();
    }
}
