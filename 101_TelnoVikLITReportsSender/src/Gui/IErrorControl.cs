namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    ///     Элемент управления, отображающий ошибку с правилом эту ошибку вызвавшим.
    /// </summary>
    public interface IErrorControl
    {
        /// <summary>
        /// Pass the rule that failed so WrongRule can report it afterwards.
        /// </summary>
        void SetError(ErrorRule rule, string message);

        /// <summary>
        ///     Правило последней отображаемой ошибки.
        ///     Если отображается сообщение не об ошибке, а сообщение о валидности, то равно null.
        /// </summary>
        [CanBeNull]
        ErrorRule WrongRule { get; }
    }
}
