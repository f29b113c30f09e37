/*
 * Document as returned in a check result, with its content as a link or inline data, a compression
 * type held as plain text, and its check protocols.
 */
using System;
using System.Collections.Generic;
using KE.API.Tools.Http.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	public class CheckDocument
	{
		public Guid Id { get; set; }

		public string Type { get; set; }

		public string Filename { get; set; }

		public string ContentType { get; set; }
		
	    public Link ContentLink { get; set; }
	    
	    public string ContentData { get; set; }

		public List<CheckProtocol> Protocols { get; set; }

		public string CompressionType { get; set; }
	}
}
