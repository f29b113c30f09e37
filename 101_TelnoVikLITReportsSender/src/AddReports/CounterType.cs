namespace TelnoVik.LIT.ReportsSender.AddReports
{
    /// <summary>
    /// Tells which summary counter an outcome goes into.
    /// </summary>
    public enum CounterType
	{
		/// <summary>
		/// Считать как основной отчет
		/// </summary>
		MainDocuments,
		/// <summary>
		/// Считать как заявку на взыскание (задолженности, пени, штрафов ПФР)
		/// </summary>
		Warrants,
		/// <summary>
		/// Считать как неполученные мастером загрузки добавляемые файлы
		/// </summary>
		Fails,
		/// <summary>
		/// Не считать
		/// </summary>
		Nothing
	}
}
