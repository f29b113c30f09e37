/*
 * Renames four attachment document-type keys in the export settings from their singular to their
 * plural form, keeping each key's export flag.
 */
namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    internal class ExportDCSettingsUpdater
    {
        public void UpdateAttachmentsDocumentType(IExportDCSettings exportSettings)
        {
            UpdateDocumentType(exportSettings, "Приложение к пачке", "Приложения к пачке");
            UpdateDocumentType(exportSettings, "Приложение к отчету", "Приложения к отчету");
            UpdateDocumentType(exportSettings, "Приложение к протоколу", "Приложения к протоколу");
            UpdateDocumentType(exportSettings, "Приложение к письму", "Приложения к письму");
        }

        private void UpdateDocumentType(IExportDCSettings exportSettings, string oldDocumentType, string newDocumentType)
        {
            // Nothing happens if the old key is absent. If the new key already exists, its value
            // is overwritten: old true and new false leave only the new key, set to true.
            if (exportSettings.ExportContent.ContainsKey(oldDocumentType))
            {
                exportSettings.ExportContent[newDocumentType] = exportSettings.ExportContent[oldDocumentType];
                exportSettings.ExportContent.Remove(oldDocumentType);
            }
        }
    }
}
