/*
 * Shows a fixed dialog without a control box that asks the user to wait for the named job, and
 * sets the application icon.
 */
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public partial class WaitJobForm : Form
    {
        public WaitJobForm(string jobName)
        {
            InitializeComponent();
            messageLabel.Text = string.Format("Дождитесь, пожалуйста, завершения задания \"{0}\".", jobName);
            this.Icon = ReportsSenderImagesAccessor.MainIcon.Icon;
        }
    }
}
