using System;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.WinAPI.Enums;
using TelnoVik.LIT.KELite.Tools.WinAPI.Interfaces;

namespace TelnoVik.LIT.ReportsSender.Gui.Windows7TaskBar
{
	///<summary>
	/// Класс предоставляет API для взаимодействия с панелью задач под Windows7
	///</summary>
	internal class TaskBarController
	{
		/// <summary>
		/// Creates the taskbar COM object. HrInit must be called before any other method on it.
		/// </summary>
		public TaskBarController([NotNull] IntPtr mainWindowHandle)
		{
			this.mainWindowHandle = mainWindowHandle;
			taskbarList = (ITaskbarList4) new CTaskbarList();
			taskbarList.HrInit();
		}
		
		///<summary>
		/// Запуск анимации на панели задач Windows7
		///</summary>
		public void Start()
		{
			taskbarList.SetProgressState(mainWindowHandle, TBPFLAG.TBPF_NORMAL);
		}

		///<summary>
		/// Показ текущего прогресса, через ITaskbarList4.SetProgressValue
		///</summary>
		public void ReportProgress(int current, int max)
		{
			taskbarList.SetProgressValue(mainWindowHandle, Convert.ToUInt64(current), Convert.ToUInt64(max));
		}
		
		///<summary>
		/// Отображение ошибки
		///</summary>
		public void ReportError()
		{
			taskbarList.SetProgressState(mainWindowHandle, TBPFLAG.TBPF_ERROR);
		}

		///<summary>
		/// Остановка анимации на панели задач
		///</summary>
		public void Stop()
		{
			taskbarList.SetProgressState(mainWindowHandle, TBPFLAG.TBPF_NOPROGRESS);
		}

		[NotNull] private readonly IntPtr mainWindowHandle;
		[NotNull] private readonly ITaskbarList4 taskbarList;
	}
}
