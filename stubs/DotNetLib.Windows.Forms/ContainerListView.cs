// Stand-in for DotNetLib.Windows.Forms (a WinForms control library not served by any registry): ContainerListView, a
// list view whose item area can hold other controls. Callers use its border style, header height and child controls;
// underneath it is a real WinForms ListView in Details view.
using System.Windows.Forms;

namespace DotNetLib.Windows.Forms
{
    public class ContainerListView : UserControl
    {
        private readonly ListView listView = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true, BorderStyle = BorderStyle.None };
        private BorderStyle borderStyle = BorderStyle.Fixed3D;

        public ContainerListView()
        {
            base.BorderStyle = borderStyle;
            Controls.Add(listView);
        }

        public new BorderStyle BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; base.BorderStyle = value; }
        }

        /// <summary>Height of the column header row (the font height plus the header's padding).</summary>
        public int HeaderHeight => listView.Font.Height + 8;
    }
}
