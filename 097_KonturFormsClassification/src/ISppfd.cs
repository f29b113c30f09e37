namespace Kontur.FormsClassification
{
	public interface ISppfd
	{
		/// <summary>
		/// The string-based overloads are obsolete. Use the gfv overloads.
		/// </summary>
		[System.Obsolete("Пользуйтесь GFV")]
		FormPeriod GetPeriod(string allFormsFileName);
		FormPeriod GetPeriod(int gfv);
		/// <summary>
		/// Returns a plain bool, unlike the overloads that return CheckResultSppfd.
		/// </summary>
		bool IsValidPeriod(int gfv, DatePeriod checkingDatePeriod);
		/// <summary>
		/// Проверяет, соответсвует ли описанный в allforms.xml период
		/// </summary>
		/// <param name="allFormsName">Код формата</param>
		/// <param name="checkingDatePeriod">Проверяемый период</param>
		/// <param name="checkYearOnly">проверять только год в периоде allforms.xml</param>
		[System.Obsolete("Use method with gfv")]
		CheckResultSppfd IsValidPeriod(string allFormsName, DatePeriod checkingDatePeriod, bool checkYearOnly = false);

		/// <summary>
		/// Проверяет, соответсвует ли описанный в allforms.xml период
		/// </summary>
		CheckResultSppfd IsValidPeriod(int gfv, DatePeriod checkingDatePeriod, bool checkYearOnly, string externalErrorMessage);		
	}
}
