/*
 * Stops requisite reading when the full element path from the root equals one of the stop paths
 * the classification lists for the form id; for example, open elements R and D give "R/D". Stop
 * paths are fetched once in the constructor, and ReadAll still reads past them.
 */
using System.Linq;
using System.Xml;

using Kontur.FormsClassification.Trash;

namespace TelnoVik.Formats
{
	internal class XmlRequisiteReaderV2 : XmlRequisiteReaderBase
	{
		private readonly IClassificationTrash classificationTrash;
		private readonly string[] stoppedPaths;

		public XmlRequisiteReaderV2(XmlReader xmlReader, IClassificationTrash classificationTrash, int gfv)
			: base(xmlReader)
		{
			this.classificationTrash = classificationTrash;
			stoppedPaths = GetStoppedPaths(gfv);
		}

		public XmlRequisiteReaderV2(XmlReader xmlReader, int maxParentTagsInPath, IClassificationTrash classificationTrash, int gfv)
			: base(xmlReader, maxParentTagsInPath)
		{
			this.classificationTrash = classificationTrash;
			stoppedPaths = GetStoppedPaths(gfv);
		}

		protected override bool StopRead()
		{
			var path = string.Join("/", pathList.ToArray());
			return stoppedPaths.Any(p => p == path);
		}

		private string[] GetStoppedPaths(int gfv)
		{
			return classificationTrash.GetStoppedPathsForPropertiesReader(gfv);
		}
	}
}
