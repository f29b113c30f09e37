/*
 * Defines the form-name filter for FNS 534 submission documents on a user combo box. The base
 * TextFilter receives a fixed table of readable form names, each tied to an array of KND code
 * strings, together with the KndField to filter on. No other state is kept.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission
{
	public class Fns534SubmissionFormnameTextFilter : TextFilter
	{
		/// <summary>
		/// Passes the string "любая", normal like-case and like-mode, and a dictionary that
		/// GetAliases builds fresh for each instance.
		/// </summary>
		public Fns534SubmissionFormnameTextFilter(ComboBox comboBox)
			: base(comboBox, GetAliases(), "любая", LikeCase.Normal, LikeMode.Normal, Fns534SubmissionDocument.KndField)
		{
		}

		/// <summary>
		/// Keys are the displayed names and must be unique, because the collection initializer
		/// calls Add, and a repeated key throws ArgumentException when the filter is constructed.
		/// Each name maps to a single code here, but the array value lets one name stand for
		/// several codes.
		/// </summary>
		private static IDictionary<string, string[]> GetAliases()
		{
			var result = new Dictionary<string, string[]>
			{
				{"Заявление на получение патента", new[] {"1150010"}},
				{"Заявление о возврате суммы излишне уплаченного налога", new[] {"1150058"}},
				{"Заявление о предоставлении льгот по транспортному и земельному налогам", new[] {"1150064"}},
				{"Заявление о предоставлении льгот по транспортному, земельному и имущественному налогам ФЛ", new[] {"1150063"}},
				{"Заявление о прекращении деятельности по патенту", new[] {"1150026"}},
				{"Заявление о применении особого порядка уплаты ЕНП", new[] {"1110356"}},
				{"Заявление о распоряжении положительным сальдо ЕНС путем зачета", new[] {"1150057"}},
				{"Заявление об утрате права на применение патента", new[] {"1150025"}},
				{"Согласие на информирование о наличии недоимки и (или) задолженности", new[] {"1160068"}},
				{"Сообщение об открытии (закрытии) ИИС", new[] {"1114605"}},
				{"Уведомление о переходе на УСН", new[] {"1150001"}},
				{"Уведомление о получателе документов", new[] {"1167008"}},
				{"Уведомление о прекращении деятельности по УСН", new[] {"1150024"}},
				{"Уведомление об изменении объекта налогообложения", new[] {"1150016"}},
				{"Уведомление об изменении порядка уплаты налога на прибыль в бюджет субъекта РФ", new[] {"1150082"}},
				{"Уведомление об имеющихся остатках прослеживаемых товаров", new[] {"1169011"}},
				{"Уведомление об освобождении от НДС (кроме плательщиков ЕСХН)", new[] {"1150104"}},
				{"Уведомление об уменьшении суммы налога, уплачиваемого в связи с применением ПСН, на сумму страховых платежей и пособий", new[] {"1112021"}}
			};
			return result;
		}
	}
}
