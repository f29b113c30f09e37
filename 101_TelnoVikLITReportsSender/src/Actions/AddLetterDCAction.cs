/*
 * Defines the letter actions for the Letter document type, creating new letters and replying, each
 * built by a factory method that fixes its label and image index. Every instance passes the same
 * fixed tooltip text to the base.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class AddLetterDCAction : MainFormAction
    {
        /// <summary>
        /// The private constructor means instances come only from NewAction or ReplyAction.
        /// </summary>
        private AddLetterDCAction(string text, string shortText, int imageIndex, IEmbargoDetector embargoDetector)
            : base(text, shortText, "Работа с письмами доступна только в веб-версии Экстерна", true, embargoDetector, new[] {DCType.Letter})
        {
            this.imageIndex = imageIndex;
        }

        public static AddLetterDCAction NewAction(IEmbargoDetector embargoDetector)
        {
            return new AddLetterDCAction("Создать письмо", "Создать", 9, embargoDetector);
        }

        public static AddLetterDCAction ReplyAction(IEmbargoDetector embargoDetector)
        {
            return new AddLetterDCAction("Ответить на письмо", "Ответить", 8, embargoDetector);
        }

        /// <summary>
        /// Returns the index set by the factory: 9 for NewAction, 8 for ReplyAction.
        /// </summary>
        public override int ImageIndex => imageIndex;

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // Returns false for every selection, including an empty one.
            return false;
        }

        protected override void ExecuteInternal()
        {
        }

        private readonly int imageIndex;
    }
}
