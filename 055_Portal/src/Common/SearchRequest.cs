using System.Collections.Generic;
using Kontur.Rest.Filter;

namespace Portal.Common
{
	/// <summary>
	/// Paging, filter, field list and sorting for a search. Null values are not set.
	/// </summary>
	public class SearchRequest
	{
		/// <summary>
		/// Сколько записей пропустить?
		/// </summary>
		public int? Skip { get; set; }

		/// <summary>
		/// Сколько записей получить?
		/// </summary>
		public int? Take { get; set; }

		/// <summary>
		/// Фильтр записей для выдачи
		/// </summary>
		public IFilter Filter { get; set; }

		/// <summary>
		/// Поля, которые нужно выдать в ответе
		/// </summary>
		public List<string> Fields { get; set; }

		/// <summary>
		/// Поле, по которому нужно выполнить сортировку
		/// </summary>
		public string SortBy { get; set; }
        
		/// <summary>
		/// Направление сортировки
		/// </summary>
		public SortDirection? SortDirection { get; set; }
	}
}
