namespace TelnoVik.LIT.ReportsSender.AutoUpdate
{
	/// <summary>
	/// A blocking update must be installed before work can go on; a recommended one may be skipped.
	/// </summary>
	public enum UpdateStatus
	{
		/// <summary> Обновление блокирующее </summary>
		Blocking,
		/// <summary> Обновление рекомендуется </summary>
		Recommended
	}
}
