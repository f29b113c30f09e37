using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Views
{
    /// <summary>What the right part of the main window shows for the archive node: the archive is searched, and the button that opens the search.</summary>
    public class ArchivePanel : UserControl
    {
        public ArchivePanel()
        {
            var textLabel = new Label
                {
                    AutoSize = true,
                    Text = "Документы, перенесенные в архив, не показываются в списках.\nНайдите их через поиск: в условиях поиска выберите «Архивные».",
                    Margin = new Padding(0, 0, 0, 12)
                };
            ButtonSearch = new Button {Text = "Искать в архиве", AutoSize = true};
            var layout = new FlowLayoutPanel {Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(24), BackColor = SystemColors.Window};
            layout.Controls.Add(textLabel);
            layout.Controls.Add(ButtonSearch);
            Controls.Add(layout);
            Visible = false;
        }

        public Button ButtonSearch { get; }
    }
}
