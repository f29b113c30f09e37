namespace TelnoVik.LIT.ReportsSender
{
    /// <summary>
    /// Форма для отображения прогресса выполнения задачи с сообщением о том, на каком этапе
    /// находится задача
    /// </summary>
    public interface ILoadingForm
    {
    	/// <summary>
    	/// May be called repeatedly while a task runs to show its current stage.
    	/// </summary>
    	void SetMessage(string message);
    }
}
