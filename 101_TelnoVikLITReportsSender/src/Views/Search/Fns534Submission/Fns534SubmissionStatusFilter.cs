/*
 * A status filter for submission circulations whose combo box offers named groups, each mapped to
 * a set of statuses, and matches the chosen set against Fns534SubmissionDC.StatusField. The text
 * "любой" stands for the any choice, and the groups come from CreateFilterDescriptors.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;
using static TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Fns534SubmissionDCStatus;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission
{
	public class Fns534SubmissionStatusFilter : EnumFilter<Fns534SubmissionDCStatus>
	{
		public Fns534SubmissionStatusFilter(ComboBoxUserFriendly<Fns534SubmissionDCStatus> comboBox)
			: base(comboBox, "любой", Fns534SubmissionDC.StatusField)
		{
		}

		/// <summary>
		/// Builds a map from display text to status sets out of three top-level groups with nested
		/// leaves; most leaves name one status, but "Полученные" maps to the two statuses held in
		/// statusesDelivered.
		/// </summary>
		protected override Dictionary<string, HashSet<Fns534SubmissionDCStatus>> CreateFilterDescriptors()
		{
			return Inset.RootDescriptor<Fns534SubmissionDCStatus>(
                Inset.Descriptor("Неотправленные",
                    Inset.Descriptor("Непроверенные", Unregistered),
					Inset.Descriptor("С ошибками", Failed),
					Inset.Descriptor("С предупреждениями", Warnings),
					Inset.Descriptor("Полностью корректные", Correct)
                ),
                Inset.Descriptor("Переданные",
                    Inset.Descriptor("Отправленные",
                        Sent),
                    Inset.Descriptor("Полученные",
                        statusesDelivered)
                ),
                Inset.Descriptor("Обработанные",
                    Inset.Descriptor("Принятые",
                        Accepted),
                    Inset.Descriptor("Непринятые",
                        Rejected)
                )
            ).Build();
		}

		/// <summary>
		/// Being static, this field is set before any constructor runs, so CreateFilterDescriptors
		/// can read it even though it is declared below.
		/// </summary>
		private static readonly Fns534SubmissionDCStatus[] statusesDelivered = new[]
			{
				ReceivedByOperator,
				Delivered
			};
	}
}
