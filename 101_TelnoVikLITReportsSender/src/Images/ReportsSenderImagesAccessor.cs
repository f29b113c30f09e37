using System.Drawing;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Fonts;

namespace TelnoVik.LIT.ReportsSender.Images
{
	/// <summary>
	/// Пиктограммы для вывода в интерфейсе
	/// </summary>
	internal class ReportsSenderImagesAccessor
 	{
 		/// <summary>
		/// Электронный регистр по ОС
 		/// </summary>
		internal static IImageAccessor AcceptanceResult2NdflRegistry { get { return Create("acceptanceResult2NdflRegistry.ico"); } }

		/// <summary>
		/// Документ с типом отчета
		/// </summary>
		internal static IImageAccessor DocumentTypeReport { get { return Create("document.ico"); } }

		/// <summary>
		/// Документ
		/// </summary>
		internal static IImageAccessor SimpleDocument { get { return Create("document.ico"); } }
 		/// <summary>
		/// Протокол провайдера
 		/// </summary>
		internal static IImageAccessor DocumentTypeProviderProtocol { get { return Create("providerProtocol.ico"); } }

		/// <summary>
		/// Подтверждение
		/// </summary>
		internal static IImageAccessor DocumentTypeConfirmation { get { return Create("sos_confirm.ico"); } }

		/// <summary>
		/// Протокол проверки
		/// </summary>
		internal static IImageAccessor DocumentTypeProtocol { get { return Create("documentProtocol.ico"); } }

		/// <summary>
		/// Квитанция о приеме
		/// </summary>
		internal static IImageAccessor DocumentTypeProtocolApendix { get { return Create("document_protocolAppendix.ico"); } }

		/// <summary>
		/// Состояние счета
		/// </summary>
		internal static IImageAccessor DocumentTypeStateReport { get { return Create("stateReport.ico"); } }

		/// <summary>
		/// Список операций
		/// </summary>
		internal static IImageAccessor DocumentTypeOperationsList { get { return Create("operationsList.ico"); } }

		/// <summary>
		/// Список выбытий
		/// </summary>
		internal static IImageAccessor DocumentTypeReceivedReportsList { get { return Create("receivedReportsList.ico"); } }

		/// <summary>
		/// Сверка
		/// </summary>
		internal static IImageAccessor DocumentTypeReviseReport { get { return Create("reviseReport.ico"); } }

		/// <summary>
		/// Погашение обязательств
		/// </summary>
		internal static IImageAccessor DocumentTypeObligationsDischargeReport { get { return Create("obligationsDischargeReport.ico"); } }

		/// <summary>
		/// Подписи
		/// </summary>
		internal static IImageAccessor Signature { get { return Create("certificate.ico"); } }

		/// <summary>
		/// Сертификат
		/// </summary>
		internal static IImageAccessor Certificate { get { return Create("certificate2.ico"); } }

		/// <summary>
		/// Документ не обработан
		/// </summary>
		internal static IImageAccessor StatusUnprocessed { get { return Create("document.ico"); } }

		/// <summary>
		/// Отчет проходит проверку
		/// </summary>
		internal static IImageAccessor StatusChecking { get { return Create("checkProcessing.ico"); } }

		/// <summary>
		/// Отчет не прошел проверку (есть ошибки)
		/// </summary>
		internal static IImageAccessor StatusCheckedErrors { get { return Create("checkedErrors.ico"); } }

		/// <summary>
		/// Отчет не прошел проверку (есть предупреждения)
		/// </summary>
		internal static IImageAccessor StatusCheckedWarnings { get { return Create("checkedWarning.ico"); } }

                /// <summary>
		/// Отчет прошел проверку
		/// </summary>
		internal static IImageAccessor StatusCheckedOK { get { return Create("checkOK.ico"); } }

		/// <summary>
		/// Отчет отправляется
		/// </summary>
		internal static IImageAccessor StatusSending { get { return Create("sending.ico"); } }

		/// <summary>
		/// Входящие
		/// </summary>
		internal static IImageAccessor StatusIncoming { get { return Create("inbox.ico"); } }

		/// <summary>
		/// Исходящие
		/// </summary>
		internal static IImageAccessor StatusOutgoing { get { return Create("outgoing.ico"); } }

		/// <summary>
		/// Отчет не отправлен
		/// </summary>
		internal static IImageAccessor StatusNotSended { get { return Create("shutout.ico"); } }

		/// <summary>
		/// Отчет отправлен
		/// </summary>
		internal static IImageAccessor StatusSended { get { return Create("sent.ico"); } }

		/// <summary>
		/// Отчет доставлен адресату
		/// </summary>
		internal static IImageAccessor StatusDelivered { get { return Create("delivered.ico"); } }

		/// <summary>
		/// Отчет отправлен с подтверждением доставки
		/// </summary>
		internal static IImageAccessor StatusSendWithConfirmation { get { return Create("sendedConfirmation.ico"); } }

		/// <summary>
		/// Отчет отправлен с уведомлением о вручении
		/// </summary>
		internal static IImageAccessor StatusSendWithReceipt { get { return Create("sendedWithReceipt.ico"); } }

		/// <summary>
		/// Протокол провайдера
		/// </summary>
		internal static IImageAccessor StatusProtocol { get { return Create("protocol.ico"); } }
		
                /// <summary>
		/// Фильтры отчетов: положительная вторая
		/// </summary>
		internal static IImageAccessor ProtocolFilterPositive { get { return Create("protocol_positive.ico"); } }

		/// <summary>
		/// Фильтры отчетов: положительная вторая без ошибок, с предупреждениями
		/// </summary>
		internal static IImageAccessor ProtocolFilterPositiveWarning { get { return Create("protocol_positive_warning.ico"); } }

		/// <summary>
		/// Фильтры отчетов: отрицательная вторая
		/// </summary>
		internal static IImageAccessor ProtocolFilterNegative { get { return Create("protocol_negative.ico"); } }

		/// <summary>
		/// Фильтры отчетов: по протоколам вне счета
		/// </summary>
		internal static IImageAccessor ProtocolFilterNonFormal { get { return Create("protocol_nonformal.ico"); } }

		/// <summary>
		/// Сервис Активность/Все отчеты
		/// </summary>
		internal static IImageAccessor ServiceAllReports { get { return Create("active_reports.ico"); } }

		/// <summary>
		/// Сервис Активность/ПФР отчеты
		/// </summary>
		internal static IImageAccessor ServiceAllPfr { get { return Create("active_pfrReports.ico"); } }

		/// <summary>
		/// Сервис Активность/ИОН
		/// </summary>
		internal static IImageAccessor ServiceAllIon { get { return Create("ion.ico"); } }

		/// <summary>
		/// Сервис Активность/Все Письма
		/// </summary>
		internal static IImageAccessor ServiceAllLetters { get { return Create("letters.ico"); } }

		/// <summary>
		/// Сервис Проверка
		/// </summary>
		internal static IImageAccessor ServiceChecking { get { return Create("checkingService.ico"); } }

		/// <summary>
		/// Сервис Свод проверок
		/// </summary>
		internal static IImageAccessor ServiceCheckedAll { get { return Create("checkedAll.ico"); } }

		/// <summary>
		/// Сервис Отправки
		/// </summary>
		internal static IImageAccessor ServiceSending { get { return Create("sendingService.ico"); } }

		/// <summary>
		/// Ошибка
		/// </summary>
		internal static IImageAccessor Error { get { return Create("error.ico"); } }

		/// <summary>
		/// Значок обозначает ошибку, возникшую при сбое в работе программы
		/// </summary>
		internal static IImageAccessor ErrorProvider { get { return Create("errorProvider.ico"); } }

		/// <summary>
		/// Предупреждение
		/// </summary>
		internal static IImageAccessor Warning { get { return Create("warning.ico"); } }

		/// <summary>
		/// Успех/Успешное завершение
		/// </summary>
		internal static IImageAccessor Successful { get { return Create("successful.ico"); } }

		/// <summary>
		/// Поиск
		/// </summary>
		internal static IImageAccessor Search { get { return Create("search.ico"); } }
		
		/// <summary>
		/// Поиск дальше (фильтр по непросмотренным)
		/// </summary>
		internal static IImageAccessor SearchDown { get { return Create("search_down.ico"); } }

		/// <summary>
		/// Поиск предыдущего (фильтр по непросмотренным)
		/// </summary>
		internal static IImageAccessor SearchUp { get { return Create("search_up.ico"); } }

		/// <summary>
		/// Архив писем
		/// </summary>
		internal static IImageAccessor Archive { get { return Create("archive.ico"); } }

		/// <summary>
		/// Результат локалки: ошибок нет
		/// </summary>
		internal static IImageAccessor LocalCheckProtocolOk { get { return Create("local_check_protocol_ok.ico"); } }

		/// <summary>
		/// Результат локалки: предупреждения
		/// </summary>
		internal static IImageAccessor LocalCheckProtocolWarnings { get { return Create("local_check_protocol_warnings.ico"); } }

		/// <summary>
		/// Результат локалки: ошибки
		/// </summary>
		internal static IImageAccessor LocalCheckProtocolErrors { get { return Create("local_check_protocol_errors.ico"); } }

		/// <summary>
		/// Результат локалки: ошибки и предупреждения
		/// </summary>
		internal static IImageAccessor LocalCheckProtocolErrorsAndWarnings { get { return Create("local_check_protocol_errors_warnings.ico"); } }

		/// <summary>
		/// Результат локалки неизвестен
		/// </summary>
		internal static IImageAccessor LocalCheckProtocolUnknow { get { return Create("local_check_protocol_unknow.ico"); } }

		/// <summary>
		/// Новостное письмо
		/// </summary>
		internal static IImageAccessor NewsLetter { get { return Create("newsLetter.ico"); } }
		
		/// <summary>
		/// Ответ провайдера: OK
		/// </summary>
		internal static IImageAccessor ProviderProtocolOK { get { return Create("providerProtocol_ok.ico"); } }

		/// <summary>
		/// Ответ провайдера: Предупреждение
		/// </summary>
		internal static IImageAccessor ProviderProtocolWarning { get { return Create("providerProtocol_warning.ico"); } }

		/// <summary>
		/// Ответ провайдера: Ошибка
		/// </summary>
		internal static IImageAccessor ProviderProtocolError { get { return Create("providerProtocol_error.ico"); } }

		/// <summary>
		/// Ответ провайдера: В обработке
		/// </summary>
		internal static IImageAccessor ProviderProtocolProcessing { get { return Create("providerProtocol_processing.ico"); } }

		/// <summary>
		/// Доверенность
		/// </summary>
		internal static IImageAccessor Warrant { get { return Create("warrant.ico"); } }

		/// <summary>
		/// Результат обработки доверенности
		/// </summary>
		internal static IImageAccessor WarrantResult { get { return Create("warrant_result.ico"); } }

		/// <summary>
		/// Иконка приложения
		/// </summary>
		internal static IImageAccessor MainIcon { get { return Create("main_icon.ico"); } }

		/// <summary>
		/// Документ не получен от клиента
		/// </summary>
		internal static IImageAccessor UnreceivedDocument { get { return Create("unreceivedDocument.ico"); } }

		/// <summary>
		/// Карточка организации
		/// </summary>
		internal static IImageAccessor CardIcon { get { return CreateFromFont("\ue019", Color.FromArgb(0, 140, 209)); } }

		/// <summary>
		/// Печатная форма в процессе подготовки
		/// </summary>
		internal static IImageAccessor PrintedFormPending { get { return CreateFromFont("\ue010", Color.FromArgb(192, 192, 192)); } }

		/// <summary>
		/// Печатная форма готова к печати
		/// </summary>
		internal static IImageAccessor PrintedFormReady { get { return CreateFromFont("\ue010", Color.FromArgb(61, 132, 33)); } }

		/// <summary>
		/// Печатная форма заполнятся с ошибкой
		/// </summary>
		internal static IImageAccessor PrintedFormError { get { return CreateFromFont("\ue010", Color.FromArgb(226, 54, 54)); } }

		/// <summary>
		/// Информация
		/// </summary>
		internal static IImageAccessor Information { get { return Create("dialog_information.ico"); } }

		/// <summary>
		/// Открыть документ
		/// </summary>
		internal static IImageAccessor DocumentViewOpen { get { return CreateFromFont("\ue028", Color.Black); } }

		/// <summary>
		/// Сохранить документ в pdf файл
		/// </summary>
		internal static IImageAccessor DocumentViewSave { get { return CreateFromFont("\ue015", Color.Black); } }

		/// <summary>
		/// Печатать документ
		/// </summary>
		internal static IImageAccessor DocumentViewPrint { get { return CreateFromFont("\ue010", Color.Black); } }

		/// <summary>
		/// Перезагрузить данные
		/// </summary>
		internal static IImageAccessor DocumentViewReload { get { return CreateFromFont("\ue029", Color.Black); } }

		/// <summary>
		/// Добавление нового уполномоченного оператора организации в список
		/// </summary>
		internal static IImageAccessor AddOperator { get { return CreateFromFont("\ue00d", Color.Black); } }

		/// <summary>
		/// Удаление уполномоченного оператора организации из списка
		/// </summary>
		internal static IImageAccessor RemoveOperator { get { return CreateFromFont("\ue00e", Color.Black); } }
		
		/// <summary>
		/// Добавление заметки к организации
		/// </summary>
		internal static IImageAccessor EditImage { get { return CreateFromFont("\ue00f", Color.Black); } }

		/// <summary>
		/// Создает IImageAccessor исходя из пути файла. imageName - это путь к иконке.
		/// формат imageName:  section/image.ico где
		/// section - подраздел относительно папки icons сборки ReportsSender.Images.
		/// image.ico - имя файла иконки, которую нужно отобразить
		/// </summary>
		private static IImageAccessor Create([NotNull] string imageName)
		{
			// Every property getter calls this on each read and returns no field, so the class
			// keeps no cache of its own. Whether repeated reads share one object depends on
			// ImageAccessorFactory. The type passed in anchors the lookup, so a file name resolves
			// against this class's own location, not the caller's. Several properties pass the
			// same name on purpose: DocumentTypeReport, SimpleDocument and StatusUnprocessed all
			// use document.ico, so replacing that file changes all three. Keep the names exact,
			// because a mistyped name fails only when the property is first read, not at build
			// time.
			return ImageAccessorFactory.Get(typeof (ReportsSenderImagesAccessor), imageName);
		}

		private static IImageAccessor CreateFromFont([NotNull] string imageName, Color color)
		{
			// The font comes from ReportsSenderFontsAccessor rather than from this assembly's icon
			// folder, so a glyph can be missing from the font even though the icon files are
			// present. The colour is passed through unchanged, with the alpha taken as supplied:
			// Color.FromArgb with three arguments gives an opaque colour and Color.Black is opaque
			// too, so none of these glyphs is drawn translucent.
			return ImageAccessorFactory.Get(ReportsSenderFontsAccessor.KonturIconicFontAccessor, imageName, color);
		}
	}
}
