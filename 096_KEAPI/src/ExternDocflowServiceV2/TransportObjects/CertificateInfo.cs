using System;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    /// <summary>
    /// Информация о сертификате шифрования
    /// </summary>
    public sealed class CertificateInfo
    {
    	/// <summary>
    	/// The DER bytes are held raw, and ContentData converts them to and from base64 on each get
    	/// and set.
    	/// </summary>
    	private byte[] rawData;
    	
    	/// <summary>
    	/// Отпечаток сертификата шифрования
    	/// </summary>
    	public string Thumbprint { get; set; }
    	
    	/// <summary>
    	/// Блоб сертификата шифрования - base64-представление RAW-данных сертификата DER-формата
    	/// </summary>
    	public string ContentData
    	{
    		get { return rawData == null ? null : Convert.ToBase64String(rawData); }
    		// A null or empty string stores null, so reading ContentData back gives null and never
    		// an empty string.
    		set { rawData = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value); }
    	}
    	
    	public CertificateInfo()
    	{
    		
    	}
    	
    	/// <param name="thumbprint">Отпечаток сертификата шифрования</param>
    	public CertificateInfo(string thumbprint)
    		: this(thumbprint, null)
    	{
    		// This check runs after the chained constructor, which already throws
    		// ArgumentException when the thumbprint is null.
    		if (thumbprint == null)
    			throw new ArgumentNullException("thumbprint");
    	}
    	
    	/// <param name="rawData">Блоб сертификата шифрования, DER-формат</param>
    	public CertificateInfo(byte[] rawData)
    		: this(null, rawData)
    	{
    		if (rawData == null)
    			throw new ArgumentNullException("rawData");
    	}
    	
    	/// <param name="thumbprint">Отпечаток сертификата шифрования</param>
    	/// <param name="rawData">Блоб сертификата шифрования, DER-формат</param>
    	public CertificateInfo(string thumbprint, byte[] rawData)
    	{
    		// At least one of the two must be set, and either one alone is enough.
    		if (thumbprint == null && rawData == null)
    			throw new ArgumentException("thumbprint and rawData must not be null at the same time");
    		
    		Thumbprint = thumbprint;
    		this.rawData = rawData;
    	}
    }
}
