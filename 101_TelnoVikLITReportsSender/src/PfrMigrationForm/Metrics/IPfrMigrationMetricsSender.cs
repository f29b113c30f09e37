/*
 * One argument-free method per tracked migration event: form opening from the main menu and
 * display, each dialog button press, the X button, and the start and end of decrypted content
 * sending.
 */
namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics
{
    public interface IPfrMigrationMetricsSender
    {
        void SubmitOpenMigrationFormFromMainMenu();
        void SubmitMigrationFormShowed();
        void SubmitDontShowAgainButton();
        void SubmitRemindLaterButton();
        void SubmitStartMigrationButton();
        void SubmitPauseMigrationButton();
        void SubmitOKButton();
        void SubmitPressXButton();
        void SubmitResumeMigrationButton();
        void SubmitGoToWebButton();
        void SubmitContinueInLiteButton();
        void SubmitBeginDecryptedContentSendingProcess();
        void SubmitEndDecryptedContentSendingProcess();
    }
}
