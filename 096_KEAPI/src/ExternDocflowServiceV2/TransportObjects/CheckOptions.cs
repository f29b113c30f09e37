namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	/// <summary>
    /// Опции проверки
    /// </summary>
    public class CheckOptions
    {
    	/// <summary>
    	/// Проверять ли доверенность
    	/// </summary>
    	public CheckWarrantOption Warrant { get; set; }
    	
    	/// <summary>
    	/// Проверять как патч
    	/// </summary>
    	public CheckPatchOption Patch { get; set; }
    }
}
