using System;
using System.Collections.Generic;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	/// <summary>
    /// Протокол проверки документа
    /// </summary>
    public class CheckProtocol
    {
    	/// <summary>
    	/// Тип протокола
    	/// </summary>
    	public string Type { get; set; }
    	
    	/// <summary>
    	/// Количество ошибок в протоколе
    	/// </summary>
    	public int Errors { get; set; }
    	
    	/// <summary>
    	/// Количество предупреждений 
    	/// </summary>
    	public int Warnings { get; set; }
    	
    	/// <summary>
    	/// Лог полученный при проверке. Сообщения логгера
    	/// </summary>
    	public List<CheckLog> Logs { get; set; }
    }
}
