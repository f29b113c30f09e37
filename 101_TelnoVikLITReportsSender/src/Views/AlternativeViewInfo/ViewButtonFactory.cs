/*
 * Static presets for the document view's buttons. Each preset pairs a fixed caption and small icon
 * with an AlternativeViewActions value, and all of them pass through CreateViewButtonData. The
 * reload-unreceived preset is the one the unreceived document factory attaches to every error
 * view. Several presets share the reload icon and differ only in caption and action, while the
 * print and repeat-printed-form presets share the print icon. Each call returns a new instance, so
 * callers can change one without affecting the others.
 */
namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    using TelnoVik.LIT.ReportsSender.Images;

    public static class ViewButtonFactory
    {
        /// <summary>
        /// hideText defaults to false, so by default the caption is shown next to the icon.
        /// </summary>
        public static ViewButtonData CreateSaveButtonData(bool hideText = false)
        {
            return CreateViewButtonData(
                text: "Сохранить...",
                hideText: hideText,
                image: ReportsSenderImagesAccessor.DocumentViewSave.Small,
                action: AlternativeViewActions.SaveDocument);
        }

        public static ViewButtonData CreateOpenExternalButtonData(bool hideText = false)
        {
            return CreateViewButtonData(
                text: "Открыть во внешней программе",
                hideText: hideText,
                image: ReportsSenderImagesAccessor.DocumentViewOpen.Small,
                action: AlternativeViewActions.OpenDocument);
        }

        public static ViewButtonData CreatePrintButtonData(bool hideText = false)
        {
            return CreateViewButtonData(
                text: "Напечатать...",
                hideText: hideText,
                image: ReportsSenderImagesAccessor.DocumentViewPrint.Small,
                action: AlternativeViewActions.PrintDocument);
        }

        public static ViewButtonData CreateRequestPrintedFormButtonData(bool hideText = false)
        {
            return CreateViewButtonData(
                text: "Повторить подготовку печатной формы",
                hideText: hideText,
                image: ReportsSenderImagesAccessor.DocumentViewPrint.Small,
                action: AlternativeViewActions.RequestPrintedForm);
        }

        public static ViewButtonData CreateReceivePrintedFormsButtonData(bool hideText = false)
        {
            return CreateViewButtonData(
                text: "Получить печатную форму",
                hideText: hideText,
                image: ReportsSenderImagesAccessor.DocumentViewReload.Small,
                action: AlternativeViewActions.ReceivePrintedForms);
        }

        public static ViewButtonData CreateRetrieveCheckResultsButtonData(bool hideText = false)
        {
            return CreateViewButtonData(
                text: "Получить результат",
                hideText: hideText,
                image: ReportsSenderImagesAccessor.DocumentViewReload.Small,
                action: AlternativeViewActions.RetrieveCheckResults);
        }

        public static ViewButtonData CreateReloadUnreceivedButtonData(bool hideText = false)
        {
            return CreateViewButtonData(
                text: "Повторить загрузку",
                hideText: hideText,
                image: ReportsSenderImagesAccessor.DocumentViewReload.Small,
                action: AlternativeViewActions.ReloadUnreceivedDocument);
        }

        /// <summary>
        /// hideText is inverted into TextIsVisible, so passing true gives TextIsVisible false.
        /// </summary>
        private static ViewButtonData CreateViewButtonData(string text, bool hideText, System.Drawing.Image image,
                                                           AlternativeViewActions action)
        {
            return new ViewButtonData
                       {
                           Text = text,
                           TextIsVisible = !hideText,
                           Image = image,
                           Action = action,
                       };
        }
    }
}
