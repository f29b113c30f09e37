namespace TelnoVik.LIT.ReportsSender.Views.Search
{
	/// <summary>
	/// Представляет элемент списка организаций
	/// </summary>
	/// <typeparam name="TOrg">Тип организаций</typeparam>
	public class OrganizationItem<TOrg> where TOrg : TelnoVik.LIT.KELite.Core.Data.Subjects.IOrganization
	{
		private readonly string title;
		private readonly string value;

		/// <summary>
		/// Создает экземпляр класса
		/// </summary>
		/// <param name="organization">Конкретная организация</param>
		/// <param name="getOrgValue">Функция, получающая значение, отображаемое в списке</param>
        public OrganizationItem(TOrg organization, System.Func<TOrg, string> getOrgValue)
		{
			// getOrgValue is called once, so Value and Title are fixed for the life of the item.
			value = getOrgValue(organization);
			// For example, Title "Org" with value "42" gives "Org (42)". A null or empty value
			// gives just "Org".
			title = (!string.IsNullOrEmpty(value)) 
                ? (organization.Title + " (" + value + ")") 
                : (organization.Title);
		}

		/// <summary>
		/// Значение проперти, отображаемое в списке
		/// </summary>
		public string Value
		{
			get { return value; }
		}

		/// <summary>
		/// Заголовок, отображаемый в списке
		/// </summary>
		public string Title
		{
			get { return title; }
		}

	}
}
