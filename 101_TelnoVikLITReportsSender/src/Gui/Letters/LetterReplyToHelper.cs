/*
 * Derives the topic and recipient of a reply from a received letter. GetTopic adds "RE:" unless
 * the topic already starts with it in any letter case: "Запрос" becomes "RE: Запрос", while "re:
 * Запрос" is kept. GetContactTo picks the PFR inspection's contact for PFR letters and the
 * original sender for other letters, then sets the address-book flag on it.
 */
using System;
using System.Globalization;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class LetterReplyToHelper
    {
        public LetterReplyToHelper
            ([NotNull] ILetterContactUtility letterContactUtility)
        {
            if(letterContactUtility==null)
                throw new ArgumentNullException("letterContactUtility");
            this.letterContactUtility = letterContactUtility;
        }

        [NotNull]
        public String GetTopic([NotNull] ILetterDCBase parentDC)
        {
            var result = parentDC.LetterDocument.Topic;
            const string replyTopicPref = "RE:";
            if (!result.StartsWith(replyTopicPref, true, CultureInfo.InvariantCulture))
                result = replyTopicPref + " " + result;
            return result;
        }

        [NotNull]
        public LetterContact GetContactTo([NotNull] ILetterDCBase parentDC)
        {
            LetterContact letterContact;
            if (parentDC is PfrLetterDC)
            {
                PFRInspection pfrInspection = ((PfrLetterDC) parentDC).PfrInspection;
                letterContact = letterContactUtility.GetOrCreateContactFor(pfrInspection);
            }
            else if (parentDC is LetterDC)
            {
                LetterContact sender = ((LetterDC) parentDC).Sender;
                // A letter without a recorded sender cannot be answered and raises
                // ApplicationException.
                if (sender == null)
                    throw new ApplicationException("Не задан отправитель письма, на которое мы отвечаем.");
                letterContact = sender;
            }
            else
                throw new ApplicationException("Неизвестный тип письма");
            letterContactUtility.SetAddressBookFlag(new[] {letterContact}, true);
            return letterContact;
        }

        private readonly ILetterContactUtility letterContactUtility;
    }
}
