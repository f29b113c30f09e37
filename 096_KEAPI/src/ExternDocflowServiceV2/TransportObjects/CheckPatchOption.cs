namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    /// <summary>
    /// None - не нужно задавать для этоко отчета этот вопрос\ответ
    /// All - ответ Пакет
    /// AllButWarrant - ответ Пакет без ЭП ПФ
    /// Auto - пакет документов, которым не нужна квитанция
    /// </summary>
    public enum CheckPatchOption
    {
        /// <summary>
        /// None means the question is not asked for this report.
        /// </summary>
        None,
        All,
        AllButWarrant,
        Auto
    }
}
