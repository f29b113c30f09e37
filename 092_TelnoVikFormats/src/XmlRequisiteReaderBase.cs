/*
 * Reads requisites from XML lazily, caching each attribute and text value under several keys as
 * nodes stream past. Read pulls nodes only until the requested name is cached or StopRead asks to
 * halt. ReadAll drains the rest of the document once and then serves all values for a name.
 * pathList tracks the currently open elements, and subclasses inspect it in StopRead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using TelnoVik.Formats.Fns;
using TelnoVik.Formats.Fns.RequisiteReaders;

namespace TelnoVik.Formats
{
	internal abstract class XmlRequisiteReaderBase : IRequisitesReader
	{
		private readonly int maxParentTagsInPath;
		private readonly XmlReader xmlReader;
		private bool parsed;
		private bool stop;
		protected readonly LinkedList<string> pathList = new LinkedList<string>();
		private readonly IRequisiteCache requisiteCache = new RequisiteCache();

		protected abstract bool StopRead();

		protected XmlRequisiteReaderBase(XmlReader xmlReader)
		{
			this.xmlReader = xmlReader;
			maxParentTagsInPath = 2;
		}

		protected XmlRequisiteReaderBase(XmlReader xmlReader, int maxParentTagsInPath)
		{
			this.xmlReader = xmlReader;
			this.maxParentTagsInPath = maxParentTagsInPath;
		}

		public string Read(string name)
		{
			// The loop stops as soon as the name is cached, leaving later nodes unread. A name
			// that never appears consumes the document up to a stop path or to its end.
			while (!stop && !requisiteCache.Contains(name) && xmlReader.Read())
				ParseNode();
			return requisiteCache.GetValue(name);
		}

		public IEnumerable<string> ReadAll(string name)
		{
			// Ignores the stop flag, reads every remaining node, and does so only once.
			if (!parsed)
			{
				while (xmlReader.Read())
					ParseNode();
				parsed = true;
			}
			return requisiteCache.GetValues(name);
		}

		private void ParseNode()
		{
			switch (xmlReader.NodeType)
			{
				case XmlNodeType.Element:
					// The element is pushed before StopRead is called, so subclasses see a path
					// that includes it.
					pathList.AddLast(xmlReader.Name);
					if (StopRead())
					{
						stop = true;
						// Empty elements produce no EndElement node, so their path entry is popped
						// here to keep pathList balanced.
						if (xmlReader.IsEmptyElement)
							pathList.RemoveLast();
						return;
					}

					while (xmlReader.MoveToNextAttribute())
					{
						var attibuteName = xmlReader.Name;
						var value = xmlReader.Value;

						// Each attribute is cached three ways. For <A><B x="1"/></A> with the
						// default depth of 2, the keys are "x", "B@x" and "A/B@x".
						Add(attibuteName, value);
						AddWithParentTags(pathList, 1, attibuteName, value);
						AddWithParentTags(pathList, maxParentTagsInPath, attibuteName, value);
					}
					// Returns from the attributes to the element so that IsEmptyElement refers to
					// the element itself.
					xmlReader.MoveToElement();
					if (xmlReader.IsEmptyElement)
						pathList.RemoveLast();

					return;

				case XmlNodeType.Text:
					var text = xmlReader.Value;
					// Text is cached under the enclosing element's name and its parent path, for
					// example "B" and "A/B".
					Add(pathList.Last.Value, text);
					AddWithParentTags(pathList, maxParentTagsInPath, null, text);
					return;

				case XmlNodeType.EndElement:
					pathList.RemoveLast();
					return;
			}
		}

		private void Add(string name, string value)
		{
			requisiteCache.Add(name, value);
		}

		private void AddWithParentTags(LinkedList<string> currentPath, int parentTagsCount, string attibuteName, string value)
		{
			var pathWithParentTags = GetPathString(currentPath, parentTagsCount);
			if (pathWithParentTags == null)
				return;
			Add(attibuteName != null ? $"{pathWithParentTags}@{attibuteName}" : pathWithParentTags, value);
		}

		private static string GetPathString(LinkedList<string> currentPath, int parentTagsCount)
		{
			// Takes the last min(Count, parentTagsCount) element names, so path [R, A, B] with a
			// count of 2 gives "A/B". An empty path or a non-positive count gives null, and
			// nothing is cached.
			if (currentPath == null || currentPath.Count == 0 || parentTagsCount <= 0)
				return null;
			var resultTagsCount = currentPath.Count < parentTagsCount ? currentPath.Count : parentTagsCount;
			var pathElements = new string[resultTagsCount];
			var node = currentPath.Last;
			var index = resultTagsCount;
			while (node != null && index > 0)
			{
				pathElements[--index] = node.Value;
				node = node.Previous;
			}
			return string.Join("/", pathElements);
		}
	}
}
