/*
 * List view that can lay a caller-supplied control over its item area, just below the header, and
 * toggle its visibility. Assigning CoverControl removes the previous control, sizes the new one
 * from the border width, header height and scrollbar width, then adds it as a child.
 * ShowCoverControl and HideCoverControl only flip Visible and do nothing when no control is set.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DotNetLib.Windows.Forms;
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Configurator.Controls
{
	public class ContainerListViewWithCoverControl : ContainerListView
	{
		#region Constructor

		public ContainerListViewWithCoverControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Cover control

		[Browsable(false)]
		[CanBeNull]
		public Control CoverControl
		{
			get { return coverControl; }
			set { SetCoverControl(value); }
		}

		public void ShowCoverControl()
		{
			ShowHideCoverControl(true);
		}

		public void HideCoverControl()
		{
			ShowHideCoverControl(false);
		}

		private void SetCoverControl(Control control)
		{
			// The old control is removed before the null check, so assigning null clears the
			// cover.
			if(coverControl != null)
				Controls.Remove(coverControl);
			if(control == null)
				return;

			int borderSize = GetBorderSize();
			control.Location = new Point(borderSize, HeaderHeight + 1);
			// Example: a 300x200 Fixed3D view with a 20-pixel header and a 17-pixel scrollbar
			// gives a 279x176 cover at (2, 21); size is taken once here, and anchoring on all
			// sides follows later resizes.
			control.Size = new Size(Size.Width - borderSize * 2 - SystemInformation.VerticalScrollBarWidth,
			                        Size.Height - borderSize * 2 - HeaderHeight);
			control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			Controls.Add(control);
			coverControl = control;
		}

		private void ShowHideCoverControl(bool show)
		{
			if(coverControl == null)
				return;
			coverControl.Visible = show;
		}

		private int GetBorderSize()
		{
			switch(BorderStyle)
			{
			case BorderStyle.FixedSingle:
				return 1;
			case BorderStyle.Fixed3D:
				return 2;
			default:
				return 0;
			}
		}

		#endregion

		#region Inner fields

		private Control coverControl;
		private System.ComponentModel.IContainer components;

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
