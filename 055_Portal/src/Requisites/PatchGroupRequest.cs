/*
 * Group patch whose obsolete Name and PatchContent properties read and write the base/name
 * requisite inside Content, keeping Updates and Deletes consistent with each other.
 */
using System;
using System.Collections.Generic;
using Kontur.Rest.Filter;

namespace Portal.Requisites
{
	public class PatchGroupRequest: PatchRequest
	{
		public PatchGroupRequest(Guid groupId, PatchContent content = null, IFilter filter = null)
			: base(content, filter)
		{
			GroupId = groupId;
		}

		public Guid GroupId { get; }

		[Obsolete("Use base/name requisite instead")]
		public string Name
		{
			get => Content?.Updates?.GetValueOrNull("base/name");
			// A non-null name is put into Updates and removed from Deletes. Null removes the name
			// from Updates and makes sure Deletes lists it, creating Content or its Deletes list
			// when either is missing. When Content starts out null, the first branch already lists
			// base/name in Deletes, so the later checks change nothing.
			set
			{
				if(value != null)
				{
					if(Content == null)
						Content = new PatchContent(new Requisites { {"base/name", value} });
					else
						Content.Updates["base/name"] = value;

					if(Content.Deletes != null && Content.Deletes.Contains("base/name"))
						Content.Deletes.Remove("base/name");
				}
				else
				{
					if(Content == null)
						Content = new PatchContent(new Requisites(), new List<string> {"base/name"});
					if(Content.Updates != null && Content.Updates.HasNotEmptyValue("base/name"))
						Content.Updates.Remove("base/name");
					if(Content.Deletes == null)
						Content = new PatchContent(Content.Updates ?? new Requisites(), new List<string> {"base/name"});
					else if(!Content.Deletes.Contains("base/name"))
						Content.Deletes.Add("base/name");
				}
			}
		}

		[Obsolete("Use Content instead. For setting the value use constructor parameter")]
		public PatchContent PatchContent
		{
			get => Content;
			set
			{
				// Captures the current name before replacing Content, then carries it into the new
				// content if that content lacks one. For example, setting Name = "A" and then
				// assigning PatchContent a content without a name still leaves base/name = A.
				var name = Content?.Updates?.GetValueOrNull("base/name");
				Content = value;

				if(name != null && (Content?.Updates?.GetValueOrNull("base/name") == null))
				{
					if(Content == null)
						Content = new PatchContent(new Requisites());

					Content.Updates["base/name"] = name;
				}
			}
		}
	}
}
