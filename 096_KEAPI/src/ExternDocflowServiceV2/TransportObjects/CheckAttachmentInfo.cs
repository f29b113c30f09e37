/*
 * XML model of attachment info, with root attachment-info and elements gfv, correction-number and
 * filename, plus a DocumentSerializer subclass for it.
 */
using System.Xml.Serialization;
using TelnoVik.LIT.KELite.Tools;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class CheckAttachmentInfoDocumentSerializer : DocumentSerializer<CheckAttachmentInfo>, ICheckAttachmentInfoDocumentSerializer
    {
    	/// <summary>
    	/// The cast selects the base constructor overload that takes a log4net ILog, passing no
    	/// logger.
    	/// </summary>
    	public CheckAttachmentInfoDocumentSerializer()
    		: base((log4net.ILog)null)
    	{
    		
    	}
    }
    
    [XmlRoot("attachment-info")]
    public class CheckAttachmentInfo
    {
    	[XmlElement("gfv")]
        public int Gfv { get; set; }
	    
	    [XmlElement("correction-number")]
	    public int CorrectionNumber { get; set; }
	    
	    [XmlElement("filename")]
	    public string FileName { get; set; }
    }
}
