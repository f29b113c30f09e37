/*
 * Maps an organization's PFR registration info to display hints: a text color for the registration
 * number and a note. The checks run in order and the first match wins.
 */
using System.Drawing;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;

namespace TelnoVik.LIT.ReportsSender.Configurator
{
	public class OrganizationPfrInfoRepresentation
	{
		private OrganizationPfrInfoRepresentation(Color regNumberColor, string pfrAreaActionText)
		{
			RegNumberColor = regNumberColor;
			PfrAreaActionText = pfrAreaActionText;
		}

		public static OrganizationPfrInfoRepresentation Create([CanBeNull] ShowAccounts.OrganizationPfrInfo pfrInfo)
		{
			// Null info, no registration needed, or an unregistered organization all give normal
			// text and an empty note.
			if(pfrInfo == null)
				return new OrganizationPfrInfoRepresentation(SystemColors.WindowText, "");
			if(!pfrInfo.NeedsRegistration)
				return new OrganizationPfrInfoRepresentation(SystemColors.WindowText, "");
			if(PfrRegistrationReason.OrganizationIsNotRegistered(pfrInfo.WhyNeedsRegistration))
				return new OrganizationPfrInfoRepresentation(SystemColors.WindowText, "");
			if(PfrRegistrationReason.OrganizationIsBlocked(pfrInfo.WhyNeedsRegistration))
				return new OrganizationPfrInfoRepresentation(SystemColors.GrayText, "(Организация заблокирована в сервисе ПФР. Для активации нажмите «Сохранить»)");
			// Any other reason is grayed, with the reason's own text in parentheses.
			return new OrganizationPfrInfoRepresentation(SystemColors.GrayText, "(" + pfrInfo.WhyNeedsRegistration + ")");
		}

		public Color RegNumberColor { get; private set; }
		public string PfrAreaActionText { get; private set; }
	}
}
