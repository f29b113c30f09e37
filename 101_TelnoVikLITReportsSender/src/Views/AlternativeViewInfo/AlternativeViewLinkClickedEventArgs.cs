/*
 * Event argument types for an alternative view: one carries the action of a clicked button, the
 * other the data of a clicked link, each fixed at construction.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    public class AlternativeViewButtonClickedEventArgs : EventArgs
    {
        public AlternativeViewButtonClickedEventArgs(AlternativeViewActions action)
        {
            Action = action;
        }

        public AlternativeViewActions Action { get; private set; }
    }

    public class AlternativeViewLinkClickedEventArgs : EventArgs
    {
        public AlternativeViewLinkClickedEventArgs(ViewLinkData linkData)
        {
            LinkData = linkData;
        }

        public ViewLinkData LinkData { get; private set; }
    }
}
