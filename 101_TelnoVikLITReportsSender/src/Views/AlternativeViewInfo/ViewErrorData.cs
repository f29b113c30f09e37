/*
 * Error details attached to a view: the message, the exception data text and an optional help
 * link.
 */
namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    public class ViewErrorData
    {
        public string Message { get; set; }

        public string ExceptionData { get; set; }

        public string HelpLink { get; set; }
    }
}
