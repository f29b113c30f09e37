/*
 * Describes an alternative view as a title, a text, error data, and ordered lists of links and
 * buttons that callers fill after construction. The factory builds one with a chosen set of
 * standard buttons. In the button list a null entry marks a separator, so readers of Buttons must
 * allow for nulls.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    internal class AlternativeViewInfo : IAlternativeViewInfo
    {
        /// <summary>
        /// Error data and both lists are created here, so a new instance starts with empty,
        /// non-null collections.
        /// </summary>
        public AlternativeViewInfo(string title, string text)
        {
            Title = title;
            Text = text;
            ErrorData = new ViewErrorData();
            links = new List<ViewLinkData>();
            buttons = new List<ViewButtonData>();
        }

        public string Title { get; }
        public string Text { get; }
        public ViewErrorData ErrorData { get; }

        public IEnumerable<ViewLinkData> Links { get { return links; } }
        public IEnumerable<ViewButtonData> Buttons { get { return buttons; } }

        public void AddLink(ViewLinkData linkData)
        {
            links.Add(linkData);
        }

        public void AddButton(ViewButtonData buttonData)
        {
            buttons.Add(buttonData);
        }

        /// <summary>
        /// Adds a null entry, which consumers of Buttons treat as a separator and not as a button.
        /// </summary>
        public void AddButtonSeparator()
        {
            buttons.Add(null);
        }

        private readonly List<ViewLinkData> links;
        private readonly List<ViewButtonData> buttons;
    }

    public class AlternativeViewInfoFactory
    {
        /// <summary>
        /// Builds the button row in a fixed order. For example, open=true, save=false, print=true
        /// gives [OpenExternal, null, Print]. With only open=true the result is [OpenExternal] with
        /// no trailing separator.
        /// </summary>
        public IAlternativeViewInfo Create(string title, string text, bool showOpenExternalButton, bool showSaveButton, bool showPrintButton)
        {
            var viewInfo = new AlternativeViewInfo(title, text);

            if(showOpenExternalButton)
                viewInfo.AddButton(ViewButtonFactory.CreateOpenExternalButtonData(false));

            // The separator appears only when the open-external button is followed by at least one
            // other button.
            if(showOpenExternalButton && (showSaveButton || showPrintButton))
                viewInfo.AddButtonSeparator();

            if(showSaveButton)
                viewInfo.AddButton(ViewButtonFactory.CreateSaveButtonData(true));

            if(showPrintButton)
                viewInfo.AddButton(ViewButtonFactory.CreatePrintButtonData(true));

            return viewInfo;
        }
    }
}
