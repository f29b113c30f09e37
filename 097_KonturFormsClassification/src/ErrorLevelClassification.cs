namespace Kontur.FormsClassification
{
	/// <summary>
	/// Уровень ошибки при разрешении файла
	/// </summary>
	public enum ErrorLevelClassification
	{
		/// <summary>
		/// Ошибка
		/// </summary>
		Error = 0,

		/// <summary>
		/// Предупреждение
		/// </summary>
		Warning = 1
	}
}
