namespace Kontur.FormsClassification
{
	/// <summary>
	/// Тип содержимого файла
	/// </summary>
	public enum ContentType
	{
		/// <summary>
		/// XML-файл в кодировке UTF8
		/// </summary>
		Xml = 0,
		/// <summary>
		/// Текстовый файл в кодировке DOS 866
		/// </summary>
		Plain866 = 1,
		/// <summary>
		/// Тип не определён
		/// </summary>
		Unknown = 2,
		/// <summary>
		/// Описательный (не формализованный) документ; FnsDocument читает по нему MriCodeProvidedByForm
		/// </summary>
		Descriptive = 3,
		/// <summary>
		/// Отчёт, код инспекции в котором указан самой формой (read by the legacy collectors of 099)
		/// </summary>
		RealReport = 4,
		/// <summary>
		/// Внутреннее заполнение
		/// </summary>
		Internal = 5,
		/// <summary>
		/// Сведения НДФЛ
		/// </summary>
		Ndfl = 6,
		/// <summary>
		/// Кодовая форма
		/// </summary>
		Code = 7
	}
}
