using System.Collections.Generic;

namespace Kontur.FormsClassification
{
	/// <summary>
	/// Атрибуты файла
	/// </summary>
	public interface Attributes :
		IReadOnlyDictionary<string, string>
	{
		/// <summary>
		/// Получить значение атрибута с максимальной версией.
		/// </summary>
		/// <param name="key">Имя атрибута</param>
		/// <returns>Его значение</returns>
		new string this[string key] { get; }

		/// <summary>
		/// Получить значение атрибута по конкретной версии
		/// </summary>
		/// <param name="key">Имя атрибута</param>
		/// <param name="version">Его версия</param>
		/// <returns>Его значение</returns>
		string this[string key, int version] { get; }

		/// <summary>
		/// Ищет значение атрибута с максимальной версией и возвращает его
		/// </summary>
		string FindValue(string key);

		/// <summary>
		/// Ищет значение атрибута с именно этой версией
		/// </summary>
		string FindExactVersionValue(string key, int version);
	}
}
