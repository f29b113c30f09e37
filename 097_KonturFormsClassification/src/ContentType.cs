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
		Unknown = 2
	}
}
