using System;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Settings.DbSettings;

namespace TelnoVik.LIT.ReportsSender.Gui.AsyncForm
{
    /// <summary>
    /// Form that shows the progress of its long commands in a line along its bottom edge. The line
    /// appears with the first state and the form grows by its height, so the form's own controls
    /// keep their room.
    /// </summary>
    public class AsyncBaseForm : Form, IContinuousProcessControl
    {
        public AsyncBaseForm()
        {
            processPanel = new ContinuousProcessPanel
                {
                    Dock = DockStyle.Bottom,
                    Name = "processPanel",
                    Visible = false
                };
            Controls.Add(processPanel);
        }

        public void SetRunningState(string text, Action onCancelAction)
        {
            ShowProcessPanel();
            processPanel.SetRunningState(text, onCancelAction);
        }

        public void SetCompletedState(string text)
        {
            ShowProcessPanel();
            processPanel.SetCompletedState(text);
        }

        public void SetErrorState(string text, Exception exception)
        {
            ShowProcessPanel();
            processPanel.SetErrorState(text, exception);
        }

        public void SetCanceledState()
        {
            ShowProcessPanel();
            processPanel.SetCanceledState();
        }

        public void SetText(string text)
        {
            processPanel.SetText(text);
        }

        public void SetCancelLinkText(string text)
        {
            processPanel.SetCancelLinkText(text);
        }

        private void ShowProcessPanel()
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ShowProcessPanel));
                return;
            }
            if (processPanel.Visible)
                return;
            // Sent to the back so it docks first and takes the bottom edge before any docked
            // content of the form.
            processPanel.SendToBack();
            processPanel.Visible = true;
            ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height + processPanel.Height);
        }

        private readonly ContinuousProcessPanel processPanel;
    }
}
