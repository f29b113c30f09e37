using System.Collections.Generic;

namespace Kontur.FormsClassification
{
	/// <summary>
	/// Прокси для доступа к текущей классификации.
	/// Для использования в подсистемах разбора сообщений.
	/// </summary>
	public interface IClassification
	{
		/// <summary>
		/// Read-only view keyed by integer code. The suppression only silences an analysis rule on
		/// this property.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		IReadOnlyDictionary<int, Form> Forms { get; }

		/// <summary>
		/// Keyed by integer code like Forms. The two dictionaries are separate lookups.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		IReadOnlyDictionary<int, Form> Formats { get; }

		/// <summary>
		/// Возвращает описание конкретного экземпляра формы по коду
		/// </summary>
		/// <param name="gfv">код формы</param>
		/// <returns>Экземпляр Form</returns>
		Form GetForm(int gfv);

		/// <summary>
		/// Возвращает описание формата по коду формата
		/// </summary>
		/// <param name="gf">код формата формы</param>
		/// <returns>Экземпляр Form</returns>
		Form GetFormat(int gf);

		/// <summary>
		/// Возвращает описание экземпляра формы по коду формата и коду варианта где гфв=id
		/// </summary>
		/// <param name="id">код формы</param>
		/// <returns>true, если форма найдена</returns>
		bool TryGetForm(int id, out Form form);

		/// <summary>
		/// Возвращает описание экземпляра формы по группе формата и коду варианта где гфв=[первые две цифры=группа][третья=формат][четвертая-пятая=вариант]
		/// </summary>
		/// <param name="groupId">код группы (КНД страницы классификации)</param>
		/// <param name="formatId">код формата</param>
		/// <param name="variantId">код варианта</param>
		/// <returns>Экземпляр Form или null если форма не найдена.</returns>
		Form GetForm(int groupId, int formatId, int variantId);

		/// <summary>
		/// Осторожно?: поиск только по свойствам форматов
		/// </summary>
		[System.Obsolete("Here search only by format-properties")]
		IList<Form> SafeFindAll(Dictionary<string, string> properties);

		/// <summary>
		/// Values are untyped objects, so callers must cast them to the expected type.
		/// </summary>
		IReadOnlyDictionary<string, object> AllClassificationFormatProperties { get; }
	}
}
