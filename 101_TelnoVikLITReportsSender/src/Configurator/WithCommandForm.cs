/*
 * Async form that exposes itself as the progress control; the generic form stores a command result
 * and, by default, closes as OK once it is set. The explicit IForm members forward to the form's
 * own Closing, Activate, Close, ShowDialog and Visible.
 */
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.AsyncForm;

namespace TelnoVik.LIT.ReportsSender.Configurator
{
	public abstract class WithCommandForm : AsyncBaseForm
	{
		public IContinuousProcessControl ContinuousProcessControl => this;
	}

	public class WithCommandForm<TResult> : WithCommandForm, IWithCommandForm<TResult>
	{
		[CanBeNull]
		private TResult commandResult;

		public TResult CommandResult
		{
			get { return commandResult; }
			set
			{
				commandResult = value;
				OnSetResult();
			}
		}

		/// <summary>
		/// Override to react to a result without closing; the base version closes the dialog as OK.
		/// </summary>
		protected virtual void OnSetResult()
		{
			CloseDialogOK();
		}

		protected void CloseDialogOK()
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		#region IForm Members

		event CancelEventHandler IForm.Closing
		{
			add { Closing += value; }
			remove { Closing -= value; }
		}

		void IForm.Activate()
		{
			Activate();
		}

		void IForm.Close()
		{
			Close();
		}

		DialogResult IForm.ShowDialog(IWin32Window parent)
		{
			return ShowDialog(parent);
		}

		bool IForm.Visible => Visible;

		#endregion
	}
}
