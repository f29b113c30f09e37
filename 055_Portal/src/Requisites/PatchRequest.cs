/*
 * Base for patch requests; only subclasses can set Content, and Filter is fixed at construction.
 */
using Kontur.Rest.Filter;

namespace Portal.Requisites
{
	public abstract class PatchRequest
	{
		protected PatchRequest(PatchContent content, IFilter filter = null)
		{
			Content = content;
			Filter = filter;
		}

		public PatchContent Content { get; protected set; }

		public IFilter Filter { get; }
	}
}
