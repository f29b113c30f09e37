/*
 * Two letter actions for the Letter circulation type. IsEnabled always returns false and
 * ExecuteInternal does nothing. Their descriptive text says that letters can be handled only in
 * the web version.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class SendReceiveLettersAction : MainFormAction
    {
        public SendReceiveLettersAction(IEmbargoDetector embargoDetector)
            : base("Отправить и получить",
                   "Отправить и получить",
                   "Работа с письмами доступна только в веб-версии Экстерна",
                   true,
                   embargoDetector,
                   DCType.Letter)
        {
        }

        /// <summary>
        /// The descriptors are ignored, and the result is false for any selection.
        /// </summary>
        protected override bool IsEnabled(IList<IDCViewDescriptor> descriptors)
        {
            return false;
        }

        protected override void ExecuteInternal()
        {
        }
    }

    internal class SendWithoutDeliveryLettersAction : MainFormAction
    {
        /// <summary>
        /// Same behaviour as the action above, with a send-only caption: always disabled, with an
        /// empty ExecuteInternal.
        /// </summary>
        public SendWithoutDeliveryLettersAction(IEmbargoDetector embargoDetector)
            : base("Отправить",
                   "Отправить",
                   "Работа с письмами доступна только в веб-версии Экстерна",
                   true,
                   embargoDetector,
                   DCType.Letter)
        {
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> descriptors)
        {
            return false;
        }

        protected override void ExecuteInternal()
        {
        }
    }
}
