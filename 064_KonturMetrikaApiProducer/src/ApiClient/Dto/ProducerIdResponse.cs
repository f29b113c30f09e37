/*
 * Response shape used to read the producer id back.
 */
using System;

namespace Kontur.Metrika.Api.Producer.ApiClient.Dto
{
	internal class ProducerIdResponse
	{
		public Guid ProducerId { get; set; }
	}
}
