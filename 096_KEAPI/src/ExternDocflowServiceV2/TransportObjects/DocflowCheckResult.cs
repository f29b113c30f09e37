using System.Collections.Generic;
using KE.API.ExternDocflowServiceV2.CheckResultDescriptions;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	/// <summary>
    /// Результат проверки ДО
    /// </summary>
    public class DocflowCheckResult
    {
    	/// <summary>
    	/// Дополнительные данные
    	/// </summary>
    	public Dictionary<string, string> Description { get; set; }
    	
        /// <summary>
        /// Детальная информация по ДО
        /// </summary>
        public ICheckResultDescription TDescription { get; set; }
    	
    	/// <summary>
    	/// документы
    	/// </summary>
    	public List<CheckDocument> Documents { get; set; }
    }
}
