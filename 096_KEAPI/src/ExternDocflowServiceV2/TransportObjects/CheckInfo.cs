using System;
using System.Collections.Generic;
using KE.API.ExternDocflowServiceV2.TransportObjects;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	/// <summary>
    /// Документы для проверки
    /// </summary>
    public class CheckInfo
    {
    	/// <summary>
    	/// Тип проверки
    	/// </summary>
    	public string DocflowType { get; set; }
    	
    	/// <summary>
    	/// Id портального пользователя
    	/// </summary>
    	public Guid PortalUserId { get; set; }
    	   
    	/// <summary>
    	/// Идентификатор абонента
    	/// </summary>
    	public Guid AbonentId { get; set; }
    	
    	/// <summary>
    	/// Идентификатор пользователя
    	/// </summary>
    	public Guid UserId { get; set; }
    	
    	/// <summary>
    	/// Идентификатор организации
    	/// </summary>
    	public Guid OrganizationId { get; set; }
    	   
    	/// <summary>
    	/// Признаки для проверки
    	/// </summary>
    	public CheckOptions Options { get; set; }
    	
    	/// <summary>
    	/// Сертификат
    	/// </summary>
    	public CertificateInfo Certificate { get; set; }
    	
    	/// <summary>
    	/// Дополнительная информация
    	/// </summary>
    	public CheckDescription Description { get; set; }
    	
    	/// <summary>
    	/// Документы
    	/// </summary>
    	public List<Document> Documents { get; set; }
    }
}
