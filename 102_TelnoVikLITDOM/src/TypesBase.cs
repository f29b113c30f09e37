/*
 * Registry of DataType instances keyed by type name. The schema constructor first loads built-in
 * types from an embedded types.xml resource, unless schemaTypesOnly is "true". It then adds the
 * schema's own type nodes, passing itself to each new type as it is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class TypesBase : ICloneable
	{
		private Dictionary<string, DataType> types = new Dictionary<string, DataType>();

		public TypesBase()
		{
		}

		public TypesBase(SchemaTreeNode treeNode)
		{
			if (treeNode.GetAttribute("schemaTypesOnly") != "true")
				AddTypesFromResources();
			foreach (SchemaTreeNode dataTypeNode in treeNode.GetNodeList("type"))
				AddType(DataType.CreateDataType(dataTypeNode, this));
		}


		public object Clone()
		{
			// Copies the dictionary but shares the same DataType instances.
			return new TypesBase {types = types.ToDictionary(e => e.Key, e => e.Value)};
		}

		/// <summary>
		/// A repeated name is accepted only if the new type Equals the stored one, in which case
		/// the first instance is kept; otherwise InvalidOperationException is thrown.
		/// </summary>
		public void AddType(DataType dataType)
		{
			if (!types.ContainsKey(dataType.Name))
				types.Add(dataType.Name, dataType);
			else
			{
				DataType existingType = types[dataType.Name];
				if (!dataType.Equals(existingType))
					throw new InvalidOperationException("Типы имеют одинаковое имя " + dataType.Name + ", но разные параметры");
			}
		}

		public DataType GetType(string typeName)
		{
			if (!types.ContainsKey(typeName))
				throw new InvalidOperationException("Тип '" + typeName + "' не найден в базе типов");
			return types[typeName];
		}

		private void AddTypesFromResources()
		{
			var doc = new XmlDocument();
			doc.Load(GetType().Assembly.GetManifestResourceStream("TelnoVik.LIT.DOM.TypesBase.types.xml"));
			var schema = new Schema(doc.DocumentElement, "types");
			foreach (SchemaTreeNode dataTypeNode in schema.RootNode.GetNodeList("types_base/type"))
				AddType(DataType.CreateDataType(dataTypeNode, this));
		}
	}
}
