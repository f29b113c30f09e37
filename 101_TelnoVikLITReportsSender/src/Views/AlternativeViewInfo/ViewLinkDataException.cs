/*
 * Exceptions for malformed view link tags. All of them derive from ViewLinkDataArgumentException,
 * which is an ArgumentException, so a caller can catch them together. ViewLinkDataParser throws
 * the format and prefix exceptions while splitting a tag. It throws the document, URL and help
 * exceptions when a tag's data fails the check for its prefix.
 */
namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    using System;

    internal class ViewLinkDataArgumentException : ArgumentException
    {
        public ViewLinkDataArgumentException()
        {
        }

        public ViewLinkDataArgumentException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Carries the unrecognised prefix in its message.
    /// </summary>
    internal class ViewLinkDataUnknownPrefixException : ViewLinkDataArgumentException
    {
        public ViewLinkDataUnknownPrefixException(string prefix)
            : base("В ссылке задан неизвестный префикс: " + prefix)
        {
        }
    }

    internal class ViewLinkDataFormatException : ViewLinkDataArgumentException
    {
        public ViewLinkDataFormatException()
            : base("Данные из ссылки не соответствуют формату")
        {
        }
    }

    internal class ViewLinkDataDocumentTagException : ViewLinkDataArgumentException
    {
        public ViewLinkDataDocumentTagException()
            : base("Cсылка на документ не содержит Id документа")
        {
        }
    }

    internal class ViewLinkDataUrlTagException : ViewLinkDataArgumentException
    {
        public ViewLinkDataUrlTagException()
            : base("Пустая ссылка на веб-страницу")
        {
        }
    }

    internal class ViewLinkDataHelpTagException : ViewLinkDataArgumentException
    {
        public ViewLinkDataHelpTagException()
            : base("Пустая ссылка на страницу справки")
        {
        }
    }
}
