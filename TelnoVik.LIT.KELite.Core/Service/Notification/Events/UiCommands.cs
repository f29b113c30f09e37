// TelnoVik.LIT.KELite.Core.Service.Notification.Events.UiCommands: what one window of the program asks the others to do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.KELite.Core.Service.Notification.Events.UiCommands
{
    /// <summary>Select these docflows in the list that shows them.</summary>
    public class SelectDCsCommandEvent
    {
        public SelectDCsCommandEvent(IEnumerable<Guid> dcIds)
        {
            DCIds = dcIds?.ToArray() ?? throw new ArgumentNullException(nameof(dcIds));
        }

        public Guid[] DCIds { get; }
    }
}
