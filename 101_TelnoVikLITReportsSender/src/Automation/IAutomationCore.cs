/*
 * An automation that can be started and stopped.
 */
namespace TelnoVik.LIT.ReportsSender.Automation
{
	public interface IAutomationCore
	{
		void Start();
		void Stop();
	}
}
